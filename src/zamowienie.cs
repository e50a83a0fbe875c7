/*
 * Shows and edits the lines of the current bill, glob.rachunek_akt, on a small form. filtrow_zam
 * rebuilds the list from POZRACH each time. Item rows carry NR_POZ in the first column, and the
 * note rows under them have an empty first column and keep NR_POZ_KOR in a fifth subitem that has
 * no column. Each edit handler reads the focused row, writes through Bills or a direct query, then
 * calls filtrow_zam and refocuses the row at the same list index. Queries run through fun.q1ms and
 * fun.q2ms, and their results are then read from the shared readers glob.rekordyms1 and
 * glob.rekordyms2.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace CyvoNo
{
    public class Zamowienie : Form
    {
        private System.ComponentModel.IContainer components = null;
        private MainMenu mainMenu1;
        private Button button1;
        public Label label1;
        private Button button2;
        private ListView listView1;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private Label label2;
        private Label label3;
        private Button button3;
        private Button button4;
        private Button button5;
        private Button buttonIlosc;
        private Button buttonCena;
        private Button buttonInfo;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The two sample rows added here are design-time content only; filtrow_zam clears the list
        /// in the constructor, so they are never seen at run time.
        /// </summary>
        private void InitializeComponent()
        {
            ListViewItem listViewItem1 = new ListViewItem();
            ListViewItem listViewItem2 = new ListViewItem();
            this.mainMenu1 = new MainMenu();
            this.button1 = new Button();
            this.label1 = new Label();
            this.button2 = new Button();
            this.listView1 = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader3 = new ColumnHeader();
            this.columnHeader4 = new ColumnHeader();
            this.label2 = new Label();
            this.label3 = new Label();
            this.button3 = new Button();
            this.button4 = new Button();
            this.button5 = new Button();
            this.buttonIlosc = new Button();
            this.buttonCena = new Button();
            this.buttonInfo = new Button();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.BackColor = Color.FromArgb(230, 165, 16);
            this.button1.Location = new Point(167, 242);
            this.button1.Name = "button1";
            this.button1.Size = new Size(70, 21);
            this.button1.TabIndex = 0;
            this.button1.Text = "Zamknij";
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // label1
            // 
            this.label1.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.label1.ForeColor = Color.White;
            this.label1.Location = new Point(0, 10);
            this.label1.Name = "label1";
            this.label1.Size = new Size(116, 14);
            this.label1.Text = "Stolik nr ";
            // 
            // button2
            // 
            this.button2.BackColor = Color.FromArgb(230, 165, 16);
            this.button2.Location = new Point(0, 37);
            this.button2.Name = "button2";
            this.button2.Size = new Size(97, 21);
            this.button2.TabIndex = 2;
            this.button2.Text = "Nowa pozycja";
            this.button2.Click += new EventHandler(this.button2_Click);
            // 
            // listView1
            // 
            this.listView1.Columns.Add(this.columnHeader1);
            this.listView1.Columns.Add(this.columnHeader2);
            this.listView1.Columns.Add(this.columnHeader3);
            this.listView1.Columns.Add(this.columnHeader4);
            this.listView1.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            this.listView1.FullRowSelect = true;
            this.listView1.HeaderStyle = ColumnHeaderStyle.None;
            listViewItem1.Text = "33";
            listViewItem1.SubItems.Add("NAZWA ARTYKUŁU123456");
            listViewItem1.SubItems.Add("1,00x");
            listViewItem1.SubItems.Add("1216,99");
            listViewItem1.SubItems.Add("W");
            listViewItem1.SubItems.Add("");
            listViewItem1.SubItems.Add("");
            listViewItem2.ForeColor = Color.Red;
            listViewItem2.Text = "55";
            listViewItem2.SubItems.Add("NASTĘPNY ARTYKUŁ");
            this.listView1.Items.Add(listViewItem1);
            this.listView1.Items.Add(listViewItem2);
            this.listView1.Location = new Point(0, 64);
            this.listView1.Name = "listView1";
            this.listView1.Size = new Size(240, 149);
            this.listView1.TabIndex = 4;
            this.listView1.View = View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Lp";
            this.columnHeader1.Width = 18;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Artykuł";
            this.columnHeader2.Width = 120;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Ilosc";
            this.columnHeader3.TextAlign = HorizontalAlignment.Right;
            this.columnHeader3.Width = 30;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Wartość";
            this.columnHeader4.TextAlign = HorizontalAlignment.Right;
            this.columnHeader4.Width = 55;
            // 
            // label2
            // 
            this.label2.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.label2.ForeColor = Color.White;
            this.label2.Location = new Point(0, 216);
            this.label2.Name = "label2";
            this.label2.Size = new Size(240, 21);
            this.label2.Text = "Suma:";
            this.label2.TextAlign = ContentAlignment.TopCenter;
            // 
            // label3
            // 
            this.label3.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.label3.ForeColor = Color.White;
            this.label3.Location = new Point(144, 216);
            this.label3.Name = "label3";
            this.label3.Size = new Size(92, 21);
            this.label3.Text = "0,00";
            this.label3.TextAlign = ContentAlignment.TopRight;
            // 
            // button3
            // 
            this.button3.BackColor = Color.FromArgb(230, 165, 16);
            this.button3.Location = new Point(103, 37);
            this.button3.Name = "button3";
            this.button3.Size = new Size(35, 21);
            this.button3.TabIndex = 6;
            this.button3.Text = "+1";
            this.button3.Click += new EventHandler(this.button3_Click);
            // 
            // button4
            // 
            this.button4.BackColor = Color.FromArgb(230, 165, 16);
            this.button4.Location = new Point(144, 37);
            this.button4.Name = "button4";
            this.button4.Size = new Size(35, 21);
            this.button4.TabIndex = 7;
            this.button4.Text = "-1";
            this.button4.Click += new EventHandler(this.button4_Click);
            // 
            // button5
            // 
            this.button5.BackColor = Color.FromArgb(230, 165, 16);
            this.button5.Location = new Point(185, 37);
            this.button5.Name = "button5";
            this.button5.Size = new Size(55, 21);
            this.button5.TabIndex = 8;
            this.button5.Text = "Usuń";
            this.button5.Click += new EventHandler(this.button5_Click);
            // 
            // buttonIlosc
            // 
            this.buttonIlosc.BackColor = Color.FromArgb(230, 165, 16);
            this.buttonIlosc.Font = new Font("Tahoma", 8F, FontStyle.Bold);
            this.buttonIlosc.Location = new Point(122, 8);
            this.buttonIlosc.Name = "buttonIlosc";
            this.buttonIlosc.Size = new Size(74, 21);
            this.buttonIlosc.TabIndex = 12;
            this.buttonIlosc.Text = "Waga/Ilość";
            this.buttonIlosc.Click += new EventHandler(this.buttonIlosc_Click);
            // 
            // buttonCena
            // 
            this.buttonCena.BackColor = Color.FromArgb(230, 165, 16);
            this.buttonCena.Font = new Font("Tahoma", 8F, FontStyle.Bold);
            this.buttonCena.Location = new Point(202, 8);
            this.buttonCena.Name = "buttonCena";
            this.buttonCena.Size = new Size(38, 21);
            this.buttonCena.TabIndex = 13;
            this.buttonCena.Text = "Cena";
            this.buttonCena.Click += new EventHandler(this.buttonCena_Click);
            // 
            // buttonInfo
            // 
            this.buttonInfo.BackColor = Color.FromArgb(230, 165, 16);
            this.buttonInfo.Location = new Point(0, 219);
            this.buttonInfo.Name = "buttonInfo";
            this.buttonInfo.Size = new Size(40, 21);
            this.buttonInfo.TabIndex = 17;
            this.buttonInfo.Text = "Info";
            this.buttonInfo.Click += new EventHandler(this.buttonInfo_Click);
            // 
            // Zamowienie
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = Color.FromArgb(13, 91, 160);
            this.ClientSize = new Size(240, 268);
            this.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            this.Controls.Add(this.buttonInfo);
            this.Controls.Add(this.buttonCena);
            this.Controls.Add(this.buttonIlosc);
            this.Controls.Add(this.button5);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button1);
            this.Menu = this.mainMenu1;
            this.Name = "Zamowienie";
            this.Text = "OBREVEL mobile";
            this.ResumeLayout(false);
        }

        public Zamowienie()
        {
            InitializeComponent();
            // The header is built from glob.nr_stolika_akt and glob.poz_st_akt, so both must be
            // set before the form is created.
            label1.Text = "Stolik nr " + glob.nr_stolika_akt + " (" + glob.poz_st_akt + ")";
            filtrow_zam();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the form when it was opened with ShowDialog.
            DialogResult = DialogResult.OK;
        }

        private void button2_Click(object sender, EventArgs e)
        {//nowa pozycja
            Ekrany okno = new Ekrany();
            // The list is reloaded only when the Ekrany dialog ends with OK, and the dialog is
            // disposed on both paths.
            if (okno.ShowDialog() == DialogResult.OK)
            {
                okno.Dispose();
                filtrow_zam();
            }
            else
                okno.Dispose();
        }

        public void filtrow_zam()
        {
            // The list is rebuilt from scratch, so focus and selection are lost; the edit handlers
            // restore them by index afterwards.
            listView1.Items.Clear();
            // Only lines with NR_POZ above zero are read, in NR_POZ order, and the bill id is
            // concatenated into the SQL text.
            fun.q1ms("select POZ.NR_POZ, TW.KOD_TW, POZ.ILOSC, POZ.WART_BU, POZ.ZN_WAGA, POZ.ZN_CENA from POZRACH POZ inner join TOWARY TW on POZ.ID_TW = TW.ID_TW where (POZ.NR_POZ > 0) and (POZ.ID_R = " + glob.rachunek_akt + ") order by POZ.NR_POZ");
            while (glob.rekordyms1.Read())
            {
                string ilosc = glob.rekordyms1.GetDecimal(2).ToString();
          
                // ILOSC is numeric(10,3), so the text always has a comma and three decimals: 10
                // reads 10,000 and shows "10x", zero reads 0,000 and shows "0x".
                while (ilosc.Substring(ilosc.Length - 1, 1) == "0")
                {
                    ilosc = ilosc.Substring(0, ilosc.Length - 1);
                }
                // A value such as 1,500 keeps its comma: the loop stops at the 5, and the line
                // shows 1,5x.
                if (ilosc.Substring(ilosc.Length - 1, 1) == ",") { ilosc = ilosc.Substring(0, ilosc.Length - 1); }
                ilosc = ilosc + "x";
                // The four values fill the Lp, Artykuł, Ilosc and Wartość columns: NR_POZ, KOD_TW,
                // the trimmed quantity and WART_BU.
                string[] pozycja = { glob.rekordyms1.GetInt32(0) + "", glob.rekordyms1.GetString(1), ilosc, glob.rekordyms1.GetDecimal(3) + "" };
                ListViewItem listViewItem1 = new ListViewItem(pozycja);
                // A line is drawn red when ZN_WAGA or ZN_CENA equals 2, and black otherwise.
                if (glob.rekordyms1.GetInt32(4) == 2 || glob.rekordyms1.GetInt32(5) == 2)
                {
                    listViewItem1.ForeColor = Color.Red;
                }
                else
                {
                    listViewItem1.ForeColor = Color.Black;
                }
                listView1.Items.Add(listViewItem1);
                // For each line, rows with the same NR_POZ and ID_TW = 0 are read as notes and
                // listed directly beneath it.
                fun.q2ms("select POZ.UWAGI_POZ, POZ.NR_POZ_KOR from POZRACH POZ where (POZ.NR_POZ = " + glob.rekordyms1.GetInt32(0) + ") and (POZ.ID_TW = 0) and (POZ.ID_R = " + glob.rachunek_akt + ") order by POZ.UWAGI_POZ");
                while (glob.rekordyms2.Read())
                {
                    // Note rows leave the first column empty, prefix the text with " * " and keep
                    // NR_POZ_KOR in the fifth subitem; button5_Click relies on all three to find
                    // the row again.
                    string [] uwaga={"" , " * "+glob.rekordyms2.GetString(0), "" ,"" ,glob.rekordyms2.GetInt32(1)+ ""};
                    listView1.Items.Add(new ListViewItem(uwaga));
                }
                // The note reader is disposed for each line before q2ms runs again for the next
                // one.
                glob.rekordyms2.Dispose();
            }
            glob.rekordyms1.Dispose();
            // The total comes from Bills.WyznaczSumeRach, not from the listed values, and is shown
            // with two decimals.
            label3.Text = Bills.WyznaczSumeRach(glob.rachunek_akt).ToString("#0.00"); 
        }
        private void button5_Click(object sender, EventArgs e)
        {//usun pozycje               
            // Any exception, such as no focused row, ends the handler without a message.
            try
            {
                int nr_poz;
                try
                {
                    // A note row has an empty first column, so the conversion throws and nr_poz
                    // becomes 0, which selects the note branch below.
                    nr_poz = Convert.ToInt32(listView1.FocusedItem.SubItems[0].Text);
                }
                catch
                {
                    nr_poz = 0;
                }
                string uwaga;
                if(nr_poz>0){
                    fun.q1ms("select ILOSC_POP from POZRACH where (NR_POZ = " + nr_poz + ") and (ID_R = " + glob.rachunek_akt + ")");
                    glob.rekordyms1.Read();
                    // A line whose ILOSC_POP is zero may be removed when either usuwanie_przed_zam
                    // or usuwanie_dowolnego is set. A nonzero ILOSC_POP needs usuwanie_dowolnego.
                    if ((glob.rekordyms1.GetDecimal(0) == 0) && (Uprawnienia.usuwanie_przed_zam == 0) && (Uprawnienia.usuwanie_dowolnego == 0))
                    {//usuwac nie mozna
                        Mess.DoWarning("Nie masz uprawnień do tej operacji !");
                    }
                    else
                    {
                        if ((glob.rekordyms1.GetDecimal(0) != 0) && (Uprawnienia.usuwanie_dowolnego == 0))
                        {//usuwac nie mozna   
                            Mess.DoWarning("Nie masz uprawnień do tej operacji !");
                        }
                        else
                        {
                            // Goods lines are handed to Bills.ZaznaczPozycjeDoUsuniecia rather
                            // than deleted here.
                            Bills.ZaznaczPozycjeDoUsuniecia(glob.rachunek_akt, nr_poz);
                        }
                    }
                    filtrow_zam();
                }

                if (nr_poz == 0)
                {
                    uwaga = listView1.FocusedItem.SubItems[1].Text;
                    // This drops the three-character " * " prefix added by filtrow_zam, giving
                    // back the stored UWAGI_POZ text.
                    uwaga = uwaga.Substring(3, uwaga.Length - 3);
                    // Notes are deleted directly, matched on text, NR_POZ_KOR and bill, with
                    // quotes doubled for the SQL literal. Two identical notes under one line are
                    // therefore removed together.
                    fun.mbdms("delete from POZRACH where (UWAGI_POZ = '" + uwaga.Replace("'", "''") + "') and (NR_POZ_KOR = " + Convert.ToInt32(listView1.FocusedItem.SubItems[4].Text) + ") and (ID_R = " + glob.rachunek_akt + ")");
                }

                filtrow_zam();
            }
            catch
            {
            }
        }

        private void button4_Click(object sender, EventArgs e)
        {//-1

           try
            {
                int index = listView1.FocusedItem.Index;
                // A note row fails this conversion, so -1 on a note does nothing.
                int nr_poz = Convert.ToInt32(listView1.FocusedItem.SubItems[0].Text);
                string ilosc_str = listView1.FocusedItem.SubItems[2].Text;
                // The quantity is parsed back from the shown text by dropping the trailing x: "3x"
                // gives 3, and the line is saved as 2.
                decimal ilosc = Convert.ToDecimal(ilosc_str.Substring(0, ilosc_str.Length - 1));
                ilosc--;
                fun.q1ms("select ILOSC_POP from POZRACH where (NR_POZ = " + nr_poz + ") and (ID_R = " + glob.rachunek_akt + ")");
                // ilosc_pop stays 0 when no row is found, which leaves the clamp below without
                // effect.
                decimal ilosc_pop = 0;
                if (glob.rekordyms1.Read())
                    ilosc_pop = glob.rekordyms1.GetDecimal(0);
                // With the before-order right, a decrease is clamped so the quantity never drops
                // below ILOSC_POP.
                if ((Uprawnienia.usuwanie_przed_zam == 1) && (ilosc_pop > ilosc))
                    ilosc = ilosc_pop;
                // A quantity of zero or less removes the line as the delete button does, with its
                // rights check, instead of saving it.
                if (ilosc <= 0)
                    button5_Click(sender, e);
                else
                {
                    Bills.ZmianaIlosciNaPozycji(glob.rachunek_akt, nr_poz, ilosc, true);
                    Bills.PrzeliczPozycjeRach(glob.rachunek_akt, nr_poz);
                }

                filtrow_zam();

                // After a removal the line is gone, so focus is restored only when it was kept. It
                // is restored by list position, not by NR_POZ.
                if (ilosc > 0)
                {
                    listView1.Focus();
                    listView1.Items[index].Focused = true;
                    listView1.Items[index].Selected = true;
                }
            }
            catch
            {
            }
        }

        private void button3_Click(object sender, EventArgs e)
        {//+1          
            try
            {
                int index = listView1.FocusedItem.Index;
                int nr_poz = Convert.ToInt32(listView1.FocusedItem.SubItems[0].Text);
                string ilosc_str = listView1.FocusedItem.SubItems[2].Text;
                decimal ilosc = Convert.ToDecimal(ilosc_str.Substring(0, ilosc_str.Length - 1));
                ilosc++;
                // Unlike -1, there is no rights check or ILOSC_POP lookup; the raised quantity is
                // saved and the line recalculated before the list is rebuilt.
                Bills.ZmianaIlosciNaPozycji(glob.rachunek_akt, nr_poz, ilosc, true);
                Bills.PrzeliczPozycjeRach(glob.rachunek_akt, nr_poz);
                filtrow_zam();

                listView1.Focus();
                listView1.Items[index].Focused = true;
                listView1.Items[index].Selected = true;
            }
            catch
            {
            }
        }

        private void buttonIlosc_Click(object sender, EventArgs e)
        {//edytuj ilosc          
            try
            {
               int index = listView1.FocusedItem.Index;
               int nr_poz = Convert.ToInt32(listView1.FocusedItem.SubItems[0].Text);
                fun.q1ms("select ZN_WAGA, VAT_P, UPUST_P, WART_JB from POZRACH where (NR_POZ = " + nr_poz + ") and (ID_R = " + glob.rachunek_akt + ")");
                glob.rekordyms1.Read();
                // Editing opens only when ZN_WAGA is 1 or 2, or when Uprawnienia.zmiana_wagi is 1;
                // otherwise the click does nothing.
                if ((glob.rekordyms1.GetInt32(0) == 1) || (glob.rekordyms1.GetInt32(0) == 2) || (Uprawnienia.zmiana_wagi == 1))
                {
                    Rabil okno = new Rabil();
                    okno.Text = "Ilosc";
                    okno.label1.Text = "Podaj wagę / ilość";
                    string ilosc_str = listView1.FocusedItem.SubItems[2].Text;
                    // The dialog starts from the shown quantity without its x, so 2,5x opens as
                    // 2,5.
                    ilosc_str = ilosc_str.Substring(0, ilosc_str.Length - 1);
                    okno.textBox1.Text = ilosc_str;
                    okno.textBox1.SelectAll();
                    okno.textBox1.Focus();
                    if (okno.ShowDialog() == DialogResult.OK)
                    {
                        // A positive entry is saved with mode 1, and zero or a negative entry with
                        // mode 2. Text that is not a number throws and is swallowed by the catch.
                        if (Convert.ToDecimal(okno.textBox1.Text) > 0)
                        {
                            Bills.ZmianaIlosciNaPozycji(glob.rachunek_akt, nr_poz, Convert.ToDecimal(okno.textBox1.Text), 1, false);
                        }
                        else
                        {
                            Bills.ZmianaIlosciNaPozycji(glob.rachunek_akt, nr_poz, Convert.ToDecimal(okno.textBox1.Text), 2, false);
                        }
                        Bills.PrzeliczPozycjeRach(glob.rachunek_akt, nr_poz);
                    }
                    okno.Dispose();
                    filtrow_zam();
                    listView1.Focus();
                    listView1.Items[index].Focused = true;
                    listView1.Items[index].Selected = true;
                }
            }
            catch
            {
            }
        }

        private void buttonCena_Click(object sender, EventArgs e)
        {//edytuj cene
            try
            {
                int index = listView1.FocusedItem.Index;
                int nr_poz = Convert.ToInt32(listView1.FocusedItem.SubItems[0].Text);
                fun.q1ms("select ZN_CENA,VAT_P,UPUST_P,ILOSC,WART_JB from POZRACH where (NR_POZ = " + nr_poz + ") and (ID_R = " + glob.rachunek_akt + ")");
                glob.rekordyms1.Read();
                // Price editing needs ZN_CENA of 1 or 2, or Uprawnienia.zmiana_ceny set to 1.
                if ((glob.rekordyms1.GetInt32(0) == 1) || (glob.rekordyms1.GetInt32(0) == 2) || (Uprawnienia.zmiana_ceny == 1))
                {
                    Rabil okno = new Rabil();
                    okno.Text = "Cena";
                    okno.label1.Text = "Podaj cenę"; 
                    // The dialog starts from WART_JB, the fifth selected column, rather than from
                    // the value shown in the list.
                    okno.textBox1.Text = glob.rekordyms1.GetDecimal(4).ToString();
                    okno.textBox1.SelectAll();
                    okno.textBox1.Focus();
                    if (okno.ShowDialog() == DialogResult.OK)
                    {
                        // Mode 1 is used for a positive price, or for any price when
                        // rozlicz_z_zerow_poz is 1. For example, 0 entered without that right is
                        // saved with mode 2.
                        if (Convert.ToDecimal(okno.textBox1.Text) > 0 || Uprawnienia.rozlicz_z_zerow_poz == 1)
                        {
                            Bills.ZmianaCenyNaPozycji(glob.rachunek_akt, nr_poz, Convert.ToDecimal(okno.textBox1.Text), 1);
                        }
                        else
                        {
                            Bills.ZmianaCenyNaPozycji(glob.rachunek_akt, nr_poz, Convert.ToDecimal(okno.textBox1.Text), 2);
                        }
                        Bills.PrzeliczPozycjeRach(glob.rachunek_akt, nr_poz);
                    }
                    okno.Dispose();
                    filtrow_zam();
                    listView1.Focus();
                    listView1.Items[index].Focused = true;
                    listView1.Items[index].Selected = true;
                }
            }
            catch
            {
            }
        }

        private void buttonInfo_Click(object sender, EventArgs e)
        {//info o pozyci na rachunku
            try
            {
                int index = listView1.FocusedItem.Index;
                // The chosen NR_POZ reaches Komentarze through glob.nr_poz_akt rather than as an
                // argument.
                glob.nr_poz_akt = Convert.ToInt32(listView1.FocusedItem.SubItems[0].Text);
                Komentarze okno = new Komentarze();
                if (okno.ShowDialog() == DialogResult.OK)
                {
                    okno.Dispose();
                    filtrow_zam();
                    listView1.Focus();
                    listView1.Items[index].Focused = true;
                    listView1.Items[index].Selected = true;
                }
                else
                    okno.Dispose();
            }
            catch
            {
                // Any failure here shows this warning, including no focused row or a note row
                // whose first column is empty.
                Mess.DoWarning("Musisz wybrać pozycję !");
            }
        }
    }
}

/*
 * Splits the current bill into two sides and, on confirmation, turns them into two bills. The
 * constructor copies the bill into TEMP_01 with every row on side STR '0', and POM holding each
 * row's original position number. The arrow buttons move whole rows (MoveAll) or part quantities
 * (MovePart) between sides by rewriting TEMP_01, then refresh both list views through
 * filtrow_podz. Podziel writes side 0 back to the current bill and inserts a new bill for side 1.
 * Every query goes through fun.q1ms or fun.q2ms into the shared glob.rekordyms1 or glob.rekordyms2
 * readers, so each new q1ms call replaces the reader an earlier step was still using.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using Microsoft.WindowsCE.Forms;

namespace CyvoNo
{
	public class Podzial : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private ListView listView1;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader2;
		private ColumnHeader columnHeader3;
		private ColumnHeader columnHeader4;
		public Label label1;
		private Label label3;
		private ListView listView2;
		private ColumnHeader columnHeader5;
		private ColumnHeader columnHeader6;
		private ColumnHeader columnHeader7;
		private ColumnHeader columnHeader8;
		private Label label4;
		private Button buttonPodziel;
		private Button buttonAnuluj;
		private PictureBox buttonAll1To2;
		private PictureBox button1To2;
		private PictureBox button2To1;
		private PictureBox buttonAll2To1;
        /// <summary>
        /// Index 0 and 1 match the STR side values '0' and '1', so a side number picks its list
        /// view and its total label directly.
        /// </summary>
        private ListView[] arrListView;
        private Label[] arrLabel;
		
		#region DISPOSE
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}			
			base.Dispose( disposing );
		}
		#endregion
		
		private void InitializeComponent()
		{
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem("");
            System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem("");
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Podzial));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.listView2 = new System.Windows.Forms.ListView();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
            this.label4 = new System.Windows.Forms.Label();
            this.buttonPodziel = new System.Windows.Forms.Button();
            this.buttonAnuluj = new System.Windows.Forms.Button();
            this.buttonAll1To2 = new System.Windows.Forms.PictureBox();
            this.button1To2 = new System.Windows.Forms.PictureBox();
            this.button2To1 = new System.Windows.Forms.PictureBox();
            this.buttonAll2To1 = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Columns.Add(this.columnHeader1);
            this.listView1.Columns.Add(this.columnHeader2);
            this.listView1.Columns.Add(this.columnHeader3);
            this.listView1.Columns.Add(this.columnHeader4);
            this.listView1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.listView1.FullRowSelect = true;
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            listViewItem1.Text = "33";
            listViewItem1.SubItems.Add("NAZWA ARTYKUŁU123456");
            listViewItem1.SubItems.Add("1,00x");
            listViewItem1.SubItems.Add("1216,99");
            listViewItem1.SubItems.Add("W");
            listViewItem1.SubItems.Add("");
            listViewItem1.SubItems.Add("");
            this.listView1.Items.Add(listViewItem1);
            this.listView1.Location = new System.Drawing.Point(0, 24);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(240, 90);
            this.listView1.TabIndex = 5;
            this.listView1.View = System.Windows.Forms.View.Details;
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
            this.columnHeader3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeader3.Width = 30;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Wartość";
            this.columnHeader4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeader4.Width = 55;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(0, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(240, 14);
            this.label1.Text = "Podział rachunku";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(168, 117);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(69, 21);
            this.label3.Text = "0,00";
            this.label3.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // listView2
            // 
            this.listView2.Columns.Add(this.columnHeader5);
            this.listView2.Columns.Add(this.columnHeader6);
            this.listView2.Columns.Add(this.columnHeader7);
            this.listView2.Columns.Add(this.columnHeader8);
            this.listView2.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.listView2.FullRowSelect = true;
            this.listView2.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            listViewItem2.Text = "33";
            listViewItem2.SubItems.Add("NAZWA ARTYKUŁU123456");
            listViewItem2.SubItems.Add("1,00x");
            listViewItem2.SubItems.Add("1216,99");
            listViewItem2.SubItems.Add("W");
            listViewItem2.SubItems.Add("");
            listViewItem2.SubItems.Add("");
            this.listView2.Items.Add(listViewItem2);
            this.listView2.Location = new System.Drawing.Point(0, 151);
            this.listView2.Name = "listView2";
            this.listView2.Size = new System.Drawing.Size(240, 90);
            this.listView2.TabIndex = 10;
            this.listView2.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Lp";
            this.columnHeader5.Width = 18;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "Artykuł";
            this.columnHeader6.Width = 120;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "Ilosc";
            this.columnHeader7.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeader7.Width = 30;
            // 
            // columnHeader8
            // 
            this.columnHeader8.Text = "Wartość";
            this.columnHeader8.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeader8.Width = 55;
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.label4.ForeColor = System.Drawing.Color.White;
            this.label4.Location = new System.Drawing.Point(168, 244);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(69, 21);
            this.label4.Text = "0,00";
            this.label4.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // buttonPodziel
            // 
            this.buttonPodziel.BackColor = System.Drawing.Color.FromArgb(230, 165, 16);
            this.buttonPodziel.Location = new System.Drawing.Point(5, 245);
            this.buttonPodziel.Name = "buttonPodziel";
            this.buttonPodziel.Size = new System.Drawing.Size(64, 20);
            this.buttonPodziel.TabIndex = 17;
            this.buttonPodziel.Text = "Podziel";
            this.buttonPodziel.Click += new System.EventHandler(this.buttonPodziel_Click);
            // 
            // buttonAnuluj
            // 
            this.buttonAnuluj.BackColor = System.Drawing.Color.FromArgb(230, 165, 16);
            this.buttonAnuluj.Location = new System.Drawing.Point(77, 245);
            this.buttonAnuluj.Name = "buttonAnuluj";
            this.buttonAnuluj.Size = new System.Drawing.Size(64, 20);
            this.buttonAnuluj.TabIndex = 18;
            this.buttonAnuluj.Text = "Anuluj";
            this.buttonAnuluj.Click += new System.EventHandler(this.buttonAnuluj_Click);
            // 
            // buttonAll1To2
            // 
            this.buttonAll1To2.BackColor = System.Drawing.Color.FromArgb(13, 91, 160);
            this.buttonAll1To2.Image = ((System.Drawing.Image)(resources.GetObject("buttonAll1To2.Image")));
            this.buttonAll1To2.Location = new System.Drawing.Point(13, 120);
            this.buttonAll1To2.Name = "buttonAll1To2";
            this.buttonAll1To2.Size = new System.Drawing.Size(25, 25);
            this.buttonAll1To2.Click += new System.EventHandler(this.buttonAll1To2_Click);
            // 
            // button1To2
            // 
            this.button1To2.BackColor = System.Drawing.Color.FromArgb(13, 91, 160);
            this.button1To2.Image = ((System.Drawing.Image)(resources.GetObject("button1To2.Image")));
            this.button1To2.Location = new System.Drawing.Point(44, 120);
            this.button1To2.Name = "button1To2";
            this.button1To2.Size = new System.Drawing.Size(25, 25);
            this.button1To2.Click += new System.EventHandler(this.button1To2_Click);
            // 
            // button2To1
            // 
            this.button2To1.BackColor = System.Drawing.Color.FromArgb(13, 91, 160);
            this.button2To1.Image = ((System.Drawing.Image)(resources.GetObject("button2To1.Image")));
            this.button2To1.Location = new System.Drawing.Point(85, 120);
            this.button2To1.Name = "button2To1";
            this.button2To1.Size = new System.Drawing.Size(25, 25);
            this.button2To1.Click += new System.EventHandler(this.button2To1_Click);
            // 
            // buttonAll2To1
            // 
            this.buttonAll2To1.BackColor = System.Drawing.Color.FromArgb(13, 91, 160);
            this.buttonAll2To1.Image = ((System.Drawing.Image)(resources.GetObject("buttonAll2To1.Image")));
            this.buttonAll2To1.Location = new System.Drawing.Point(116, 120);
            this.buttonAll2To1.Name = "buttonAll2To1";
            this.buttonAll2To1.Size = new System.Drawing.Size(25, 25);
            this.buttonAll2To1.Click += new System.EventHandler(this.buttonAll2To1_Click);
            // 
            // Podzial
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.FromArgb(13, 91, 160);
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.Controls.Add(this.buttonAll2To1);
            this.Controls.Add(this.button2To1);
            this.Controls.Add(this.button1To2);
            this.Controls.Add(this.buttonAll1To2);
            this.Controls.Add(this.buttonAnuluj);
            this.Controls.Add(this.buttonPodziel);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.listView2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listView1);
            this.Menu = this.mainMenu1;
            this.Name = "Podzial";
            this.Text = "SOGA mobile";
            this.ResumeLayout(false);
        }
        private System.Windows.Forms.MainMenu mainMenu1;
		#region KONSTRUKTOR
		public Podzial()
		{
			InitializeComponent();
            arrListView = new ListView[2];
            arrListView[0] = listView1;
            arrListView[1] = listView2;
            arrLabel = new Label[2];
            arrLabel[0] = label3;
            arrLabel[1] = label4;
																
			// TEMP_01 is emptied before the copy so rows from an earlier split cannot mix in. POM
			// is frozen to the original NR_POZ here, which lets MovePart find the other half of
			// the same position after NR_POZ has been renumbered.
			fun.mbdms("delete from TEMP_01");
			Bills.KopiujBazaRach(glob.rachunek_akt);
			fun.mbdms("update TEMP_01 set STR = '0'");
			fun.mbdms("update TEMP_01 set POM = NR_POZ");
			
			// Side 1 has no rows yet, so its list comes out empty and its label shows "0,00".
			filtrow_podz(0);
            filtrow_podz(1);
		}
        #endregion        		
		/// <summary>
		/// Rebuilds one side's list from TEMP_01 and shows its total. str must be 0 or 1, because
		/// it indexes both arrays and is also the STR value filtered on.
		/// </summary>
		public void filtrow_podz(int str){
            string s = str.ToString();
            
            //filtrowanie artykulow na liscie
            arrListView[str].Items.Clear();
            string polecenie = "select T01.NR_POZ, TW.KOD_TW, T01.ILOSC, T01.WART_BU from TEMP_01 T01 inner join TOWARY TW on T01.ID_TW = TW.ID_TW where (T01.NR_POZ > 0) and (T01.STR = '"+s+"') order by T01.NR_POZ";
            fun.q1ms(polecenie);
				        
            while(glob.rekordyms1.Read()){
                string ilosc;
                ilosc = glob.rekordyms1.GetDecimal(2).ToString();
                // The trailing zeros and a dangling comma are trimmed from the quantity. With a
                // comma decimal separator, 2.500 prints as "2,500" and is shown as "2,5x", while
                // 1.000 goes "1,000" to "1," and is shown as "1x".
                while(ilosc.Substring(ilosc.Length-1,1) == "0"){
                    ilosc = ilosc.Substring(0,ilosc.Length-1);
                }
                if(ilosc.Substring(ilosc.Length-1,1) == ","){
                    ilosc = ilosc.Substring(0,ilosc.Length-1);                
                }
                ilosc = ilosc + "x";
                arrListView[str].Items.Add(new ListViewItem(new string[] {glob.rekordyms1.GetInt32(0).ToString(),
                                                  glob.rekordyms1.GetString(1),
                                                  ilosc,
                                                  glob.rekordyms1.GetDecimal(3).ToString()}));
            }
                        					
			
			// SUM returns NULL when the side has no rows, and that case shows "0,00".
			fun.q1ms("select sum(WART_BU) as WARTB from TEMP_01 where (NR_POZ > 0) and (STR = '"+s+"')");
        	glob.rekordyms1.Read();
        	if(!(glob.rekordyms1.IsDBNull(0))){
        		arrLabel[str].Text = (glob.rekordyms1.GetDecimal(0)).ToString();		
        	}else{
        		arrLabel[str].Text = "0,00";
        	}						
		}
		/// <summary>
		/// Only Podziel writes TEMP_01 back to the bills, so cancelling leaves the bills as they
		/// were.
		/// </summary>
		private void buttonAnuluj_Click(object sender, EventArgs e)
		{		
			DialogResult = DialogResult.Cancel;
		}
		/// <summary>
		/// Counts the real article rows (ID_TW &gt; 0) on a side. The move methods use this count
		/// as the last position number and give a moved row count + 1. Single quotes are doubled
		/// before the value is put into the SQL.
		/// </summary>
		public int ilosc_pozycji(string strona){
			string bezpStrona = strona == null ? "" : strona.Replace("'", "''");
			string polecenie = "select COUNT(*) from TEMP_01 where (NR_POZ > 0) and (ID_TW > 0) and (STR = '"+bezpStrona+"')";
			fun.q1ms(polecenie);
            glob.rekordyms1.Read();
            return glob.rekordyms1.GetInt32(0);
        }
        private void buttonAll1To2_Click(object sender, EventArgs e)
        {
            MoveAll(0, 1);
        }
        private void buttonAll2To1_Click(object sender, EventArgs e)
        {
            MoveAll(1, 0);
        }

        /// <summary>
        /// Moves the focused row of the source list to the end of the destination side. For
        /// example, the source holds rows 1, 2 and 3 with row 2 focused, and the destination holds
        /// 4 rows. Row 2 becomes destination row 5, and source row 3 is renumbered to 2. With no
        /// focused item, FocusedItem is null and the exception is swallowed, so nothing changes.
        /// </summary>
        private void MoveAll(int source, int dest)
        {
            try
            {
                int IloscNaStronieDocelowej = ilosc_pozycji(dest.ToString());

                int NoweMiejsce = IloscNaStronieDocelowej + 1;

                int zrodloId = Convert.ToInt32(arrListView[source].FocusedItem.SubItems[0].Text);

                // The row's STR is changed first, so the renumbering below touches only the rows
                // still on the source side.
                fun.mbdms("update TEMP_01 set STR = '" + dest + "', NR_POZ = " + NoweMiejsce + " where (NR_POZ = " + zrodloId + ") and (STR = '" + source + "')");
                fun.mbdms("update TEMP_01 set NR_POZ = NR_POZ - 1 where (NR_POZ > " + zrodloId + ") and (STR = '" + source + "')");

                filtrow_podz(source);
                filtrow_podz(dest);
            }
            catch (Exception)
            {
                return;
            }
        }
        private void button1To2_Click(object sender, EventArgs e)
        {
            MovePart(0, 1);
        }

        private void button2To1_Click(object sender, EventArgs e)
        {
            MovePart(1, 0);
        }


        /// <summary>
        /// Moves a quantity the user enters from the focused source row to the destination side.
        /// tryb records whether the whole quantity moves (ROWNO) or only part of it (WIECEJ). Any
        /// exception ends the method silently, and the lists are not refreshed in that case.
        /// </summary>
        private void MovePart(int source, int dest)
        {
            try
            {
                string tryb = "ROWNO";

                string polecenie;
                int IloscNaStronieDocelowej = ilosc_pozycji(dest.ToString());
                int zrodloId;
                zrodloId = Convert.ToInt32(arrListView[source].FocusedItem.SubItems[0].Text);

                polecenie = "select TW.ZN_WAGA, T01.ILOSC, T01.POM from TEMP_01 T01 inner join TOWARY TW";
                polecenie = polecenie + " on T01.ID_TW = TW.ID_TW where (T01.NR_POZ = " + zrodloId + ") and (T01.STR = '" + source + "')";

                fun.q1ms(polecenie);
                glob.rekordyms1.Read();
                // ZN_WAGA and ILOSC decide the default in the quantity dialog. POM (column 2)
                // stays unread on this row until after the dialog loop.
                decimal ILOSC = glob.rekordyms1.GetDecimal(1);
                int ZNAWAGA = glob.rekordyms1.GetInt32(0);

                decimal przenieslem = 0;
                bool blad = false;
                // The dialog repeats until 0 < quantity ≤ ILOSC, or until the user cancels. With
                // ILOSC 3, entering 5 shows a warning and asks again, 3 gives ROWNO, and 2 gives
                // WIECEJ.
                while ((przenieslem > ILOSC || przenieslem <= 0) && !blad)
                {
                    Rabil okno = new Rabil();
                    okno.label1.Text = "Ilość do przeniesienia";
                    // Weighed articles and quantities below 1 are offered in full, and other
                    // articles default to moving one unit.
                    if (ZNAWAGA == 1 || ILOSC < 1)
                    {
                        okno.textBox1.Text = ILOSC.ToString();
                    }
                    else
                    {
                        okno.textBox1.Text = "1";
                    }
                    okno.textBox1.SelectAll();
                    okno.textBox1.Focus();
                    if (okno.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            przenieslem = Convert.ToDecimal(okno.textBox1.Text);
                        }
                        catch (Exception)
                        {
                            // Text that cannot be parsed becomes 0, which the range check then
                            // rejects as invalid.
                            przenieslem = 0;
                        }
                        if (przenieslem > ILOSC || przenieslem <= 0)
                        {
                            Mess.DoWarning("Nieprawidłowa ilość !");
                        }
                        else if (przenieslem == ILOSC)
                        {
                            tryb = "ROWNO";
                        }
                        else
                        {
                            tryb = "WIECEJ";
                        }
                    }
                    else
                    {
                        blad = true;
                    }
                    okno.Dispose();
                }

                if (!blad)
                {
                    // This reads the row fetched before the loop. It works only because no q1ms
                    // call runs between the two reads.
                    int POMZ = glob.rekordyms1.GetInt32(2);
                    // If the destination already holds a piece of the same original position (same
                    // POM), the quantity is merged into that row instead of adding a new one. The
                    // values are recomputed through Klasy from the stored VAT, discount and unit
                    // gross price.
                    fun.q1ms("select ILOSC, VAT_P, UPUST_P, WART_JB from TEMP_01 where (POM = " + POMZ + ") and (STR = '" + dest + "')");
                    if (glob.rekordyms1.Read())
                    {
                        decimal nowaIlosc = glob.rekordyms1.GetDecimal(0);
                        nowaIlosc = nowaIlosc + przenieslem;
                        Klasy.SetVat_P(glob.rekordyms1.GetDecimal(1));
                        Klasy.SetUpust(glob.rekordyms1.GetDecimal(2));
                        Klasy.SetIlosc(Convert.ToDouble(nowaIlosc));
                        Klasy.SetWart_JB(glob.rekordyms1.GetDecimal(3));
                        Klasy.Oblicz_Brutto();

                        polecenie = "update TEMP_01";
                        // Decimal commas are replaced with dots so the numbers form valid SQL
                        // literals.
                        polecenie = polecenie + " set ILOSC = '" + nowaIlosc.ToString().Replace(',', '.') + "', WART_NU = '" + (Klasy.GetWart_NU()).ToString().Replace(',', '.') + "', WART_BU = '" + (Klasy.GetWart_BU()).ToString().Replace(',', '.') + "', WART_VU = '" + (Klasy.GetWart_VU()).ToString().Replace(',', '.') + "' where (POM = " + POMZ + ") and (ID_TW > 0) and (STR = '" + dest + "')";
                        fun.mbdms(polecenie);
                    }
                    else
                    {
                        // If no matching row exists, a copy of the source row is inserted at
                        // position count + 1 on the destination. It gets the moved quantity and
                        // values recomputed for that quantity, and keeps POM so later moves can
                        // merge into it.
                        int NoweMiejsce = IloscNaStronieDocelowej + 1;
                        fun.q2ms("select NR_POZ, ID_TW, WART_JN, KOD_VAT, WART_JB, VAT_P, UPUST_P, UPUST_KW, UWAGI_POZ, ILOSC_POP, WART_JB_POP, POM, ZN_WAGA, ZN_CENA, PRIORYTET from TEMP_01 where (NR_POZ = " + zrodloId + ") and (STR = '" + source + "')");
                        while (glob.rekordyms2.Read())
                        {

                            polecenie = "insert into TEMP_01";
                            polecenie = polecenie + " (NR_POZ, NR_POZ_KOR, ID_TW, ILOSC, WART_JN, KOD_VAT, WART_JB, VAT_P, UPUST_P, UPUST_KW, WART_NU, WART_BU, WART_VU, UWAGI_POZ, STR, ILOSC_POP, WART_JB_POP, POM, ZN_WAGA, ZN_CENA, PRIORYTET)";
                            polecenie = polecenie + " values('" + NoweMiejsce.ToString();
                            polecenie = polecenie + "','0";
                            polecenie = polecenie + "','" + (glob.rekordyms2.GetInt32(1)).ToString();
                            // Rows without an article (ID_TW not above 0) get quantity 0 instead
                            // of the moved amount.
                            if (glob.rekordyms2.GetInt32(1) > 0)
                            {
                                polecenie = polecenie + "','" + przenieslem.ToString().Replace(',', '.');
                            }
                            else
                            {
                                polecenie = polecenie + "','0";
                            }
                            polecenie = polecenie + "','" + (glob.rekordyms2.GetDecimal(2)).ToString().Replace(',', '.');
                            polecenie = polecenie + "','" + glob.rekordyms2.GetString(3).Replace("'", "''");
                            polecenie = polecenie + "','" + (glob.rekordyms2.GetDecimal(4)).ToString().Replace(',', '.');
                            polecenie = polecenie + "','" + (glob.rekordyms2.GetDecimal(5)).ToString().Replace(',', '.');
                            polecenie = polecenie + "','" + (glob.rekordyms2.GetDecimal(6)).ToString().Replace(',', '.');
                            polecenie = polecenie + "','" + (glob.rekordyms2.GetDecimal(7)).ToString().Replace(',', '.');

                            Klasy.SetVat_P(glob.rekordyms2.GetDecimal(5));
                            Klasy.SetUpust(glob.rekordyms2.GetDecimal(6));
                            Klasy.SetIlosc(Convert.ToDouble(przenieslem));
                            Klasy.SetWart_JB(glob.rekordyms2.GetDecimal(4));
                            Klasy.Oblicz_Brutto();

                            polecenie = polecenie + "','" + Klasy.GetWart_NU().ToString().Replace(',', '.');
                            polecenie = polecenie + "','" + Klasy.GetWart_BU().ToString().Replace(',', '.');
                            polecenie = polecenie + "','" + Klasy.GetWart_VU().ToString().Replace(',', '.');
                            polecenie = polecenie + "','" + glob.rekordyms2.GetString(8).Replace("'", "''");
                            polecenie = polecenie + "','" + dest.ToString();
                            polecenie = polecenie + "','" + (glob.rekordyms2.GetDecimal(9)).ToString().Replace(',', '.');
                            polecenie = polecenie + "','" + (glob.rekordyms2.GetDecimal(10)).ToString().Replace(',', '.');
                            polecenie = polecenie + "','" + (glob.rekordyms2.GetInt32(11)).ToString();
                            polecenie = polecenie + "','" + (glob.rekordyms2.GetInt32(12)).ToString();
                            polecenie = polecenie + "','" + (glob.rekordyms2.GetInt32(13)).ToString();
                            polecenie = polecenie + "','" + (glob.rekordyms2.GetInt32(14)).ToString();
                            polecenie = polecenie + "')";

                            fun.mbdms(polecenie);
                        }
                    }
                    // When the whole quantity has moved, the source row is deleted and the rows
                    // after it shift up one place, as in MoveAll.
                    if (tryb == "ROWNO")
                    {
                        fun.mbdms("delete from TEMP_01 where (NR_POZ = " + zrodloId + ") and (STR = '" + source + "')");
                        fun.mbdms("update TEMP_01 set NR_POZ = NR_POZ - 1 where (NR_POZ > " + zrodloId + ") and (STR = '" + source + "')");
                    }
                    // When only part has moved, the source row keeps the remainder, and its values
                    // are recomputed for that remainder. Moving 2 of 3 leaves 1.
                    if (tryb == "WIECEJ")
                    {
                        fun.q1ms("select ILOSC, VAT_P, UPUST_P, WART_JB from TEMP_01 where (NR_POZ = " + zrodloId + ") and (STR = '" + source + "')");
                        if (glob.rekordyms1.Read())
                        {
                            decimal nowaIlosc = glob.rekordyms1.GetDecimal(0);
                            nowaIlosc = nowaIlosc - przenieslem;
                            Klasy.SetVat_P(glob.rekordyms1.GetDecimal(1));
                            Klasy.SetUpust(glob.rekordyms1.GetDecimal(2));
                            Klasy.SetIlosc(Convert.ToDouble(nowaIlosc));
                            Klasy.SetWart_JB(glob.rekordyms1.GetDecimal(3));
                            Klasy.Oblicz_Brutto();

                            polecenie = "update TEMP_01";
                            polecenie = polecenie + " set ILOSC = '" + nowaIlosc.ToString().Replace(',', '.') + "', WART_NU = '" + (Klasy.GetWart_NU()).ToString().Replace(',', '.') + "', WART_BU = '" + (Klasy.GetWart_BU()).ToString().Replace(',', '.') + "', WART_VU = '" + (Klasy.GetWart_VU()).ToString().Replace(',', '.') + "' where (NR_POZ = " + zrodloId + ") and (ID_TW > 0) and (STR = '" + source + "')";
                            fun.mbdms(polecenie);
                        }
                    }
                }

                // Both sides are redrawn because a move can change rows and totals on each of
                // them.
                filtrow_podz(0);
                filtrow_podz(1);
            }
            catch (Exception)
            {
                return;
            }
        }
		/// <summary>
		/// Commits the split. All TEMP_01 rows first get ILOSC_POP and WART_JB_POP set from their
		/// current values. Side 0 then replaces the positions of the current bill, and its total
		/// and WYS = 4 are stored. Finally a new bill is inserted on the same table, side 1 is
		/// copied into it, and its total is stored the same way.
		/// </summary>
		private void buttonPodziel_Click(object sender, EventArgs e)
		{
						
			fun.mbdms("update TEMP_01 set ILOSC_POP = ILOSC, WART_JB_POP = WART_JB");
			
			// The old positions are deleted before side 0 is copied back, so they are not doubled.
			Bills.UsunWszystkiePozycjeRach(glob.rachunek_akt);
			Bills.KopiujRachBaza(glob.rachunek_akt, "0");
			
			fun.q1ms("select sum(WART_BU) as WARTB from TEMP_01 where (NR_POZ > 0) and (STR = '0')");
        	glob.rekordyms1.Read();
        	string polecenie = "update RACHUNKI";
        	if(!(glob.rekordyms1.IsDBNull(0))){
        		polecenie = polecenie + " set WART_BU = '" + ((glob.rekordyms1.GetDecimal(0)).ToString()).Replace(',', '.'); 
        	}else{
        		polecenie = polecenie + " set WART_BU = '0"; 
        	}
			polecenie = polecenie + "', WYS = 4";
			polecenie = polecenie + " where ID_R = " + (glob.rachunek_akt).ToString();
			fun.mbdms(polecenie);
				
			//TWORZENIE RACHUNKU NR2
			int nr_rach = Bills.WyznaczNrRachNaStoliku(glob.stolik_akt);
				
			// The new bill starts with a total of 0 and WYS 0, and it takes the table position
			// number returned by WyznaczNrRachNaStoliku.
			string polecenie2 = "insert into RACHUNKI (ID_RACH, ID_FO, NR_RACH, CALY_NR_RACH, ID_ST, POZ_ST, ID_UZ, WART_BU, WYS, PROBNY)";
			polecenie2 = polecenie2 + " values(0, 1, 0,'','" + (glob.stolik_akt).ToString() + "','" + nr_rach.ToString() + "','" + (Sesja.GetIdUz()).ToString() + "','0','0','" + (glob.probny).ToString() + "')";
			fun.mbdms(polecenie2);
				
			// Side 1 rows are copied to the id returned here, and that same id receives the side 1
			// total below.
			long rach2 = Bills.IdentyfikatorOstatniegoRach();
			Bills.KopiujRachBaza(rach2, "1");
				
			fun.q1ms("select sum(WART_BU) as WARTB from TEMP_01 where (NR_POZ > 0) and (STR = '1')");
			glob.rekordyms1.Read();
			polecenie = "update RACHUNKI";
			if(!(glob.rekordyms1.IsDBNull(0))){
				polecenie = polecenie + " set WART_BU = '" + ((glob.rekordyms1.GetDecimal(0)).ToString()).Replace(',', '.'); 
			}else{
				polecenie = polecenie + " set WART_BU = '0"; 
			}
			polecenie = polecenie + "', WYS = 4";
			polecenie = polecenie + " where ID_R = " + rach2.ToString();
			fun.mbdms(polecenie);
				
			// KONIEC TWORZENIE RACHUNKU NR2
				
            DialogResult = DialogResult.OK;
				
		}
	}
}

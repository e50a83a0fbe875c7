/*
 * Lists the locally stored open bills with their table, total and send state, and lets the user
 * create, continue, settle, split, merge, delete and send them. Most actions read the focused list
 * row, copy its hidden ids into the shared glob fields, open another form, then call filtrow_rach
 * to rebuild the list. Every local query goes through fun.q1ms or fun.q2ms and is read back
 * through glob.rekordyms1 or glob.rekordyms2, so a query nested inside a read loop must use the
 * reader the loop is not holding. Sending copies queued bills over a second connection into POCKET
 * and TEMP_11 rows, then resets their WYS state locally.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CyvoNo
{
	public class Rachunki : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Button buttonWyloguj;
		private System.Windows.Forms.Button buttonNowy;
		/// <summary>
		/// Shows four columns, but each row carries nine sub-items built by filtrow_rach; indexes 4
		/// to 8 hold ids and counters that the handlers parse back, so their order must not change.
		/// </summary>
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.Button buttonKontynuuj;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		/// <summary>
		/// Busy notice, shown only while buttonWyslij_Click is sending.
		/// </summary>
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button buttonRozlicz;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		/// <summary>
		/// Delete-confirmation overlay: menuItem1_Click opens it, button6_Click deletes the bill
		/// and button7_Click closes it.
		/// </summary>
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Button button7;
		private System.Windows.Forms.Button button6;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.Button buttonWyslij;
		/// <summary>
		/// Visible only while merge mode waits for the second bill; clicking it cancels the mode.
		/// </summary>
		private System.Windows.Forms.Panel panelPolaczenie;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label labelKelner;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The list is filled before the user query, so filtrow_rach is done with glob.rekordyms1
		/// before the reader is reused for the user row. The first row is read without checking
		/// Read's result, so the id from Sesja is expected to exist in UZYTKOWNICY.
		/// </summary>
		public Rachunki()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			filtrow_rach();

			// nazwa użytkownika
			fun.q1ms("select STATUS, NAME from UZYTKOWNICY where ID_UZ = " + Sesja.GetIdUz().ToString());
			glob.rekordyms1.Read();
			labelKelner.Text = ((string)(glob.rekordyms1["STATUS"])) + " - " + ((string)(glob.rekordyms1["NAME"]));
			glob.rekordyms1.Close();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.buttonWyloguj = new System.Windows.Forms.Button();
            this.buttonNowy = new System.Windows.Forms.Button();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem9 = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.buttonKontynuuj = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonRozlicz = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.button7 = new System.Windows.Forms.Button();
            this.button6 = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.buttonWyslij = new System.Windows.Forms.Button();
            this.panelPolaczenie = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.labelKelner = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panelPolaczenie.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonWyloguj
            // 
            this.buttonWyloguj.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(165)))), ((int)(((byte)(16)))));
            this.buttonWyloguj.Location = new System.Drawing.Point(161, 228);
            this.buttonWyloguj.Name = "buttonWyloguj";
            this.buttonWyloguj.Size = new System.Drawing.Size(64, 21);
            this.buttonWyloguj.TabIndex = 1;
            this.buttonWyloguj.Text = "Wyloguj";
            this.buttonWyloguj.Click += new System.EventHandler(this.buttonWyloguj_Click);
            // 
            // buttonNowy
            // 
            this.buttonNowy.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(165)))), ((int)(((byte)(16)))));
            this.buttonNowy.Location = new System.Drawing.Point(15, 28);
            this.buttonNowy.Name = "buttonNowy";
            this.buttonNowy.Size = new System.Drawing.Size(48, 21);
            this.buttonNowy.TabIndex = 2;
            this.buttonNowy.Text = "Nowy";
            this.buttonNowy.Click += new System.EventHandler(this.buttonNowy_Click);
            // 
            // listView1
            // 
            this.listView1.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.listView1.Columns.Add(this.columnHeader1);
            this.listView1.Columns.Add(this.columnHeader2);
            this.listView1.Columns.Add(this.columnHeader3);
            this.listView1.Columns.Add(this.columnHeader4);
            this.listView1.ContextMenu = this.contextMenu1;
            this.listView1.FullRowSelect = true;
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listView1.Items.Add(new System.Windows.Forms.ListViewItem(new string[] {
            "12 (1)",
            "-",
            "123,45",
            "#"}, -1));
            this.listView1.Location = new System.Drawing.Point(3, 55);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(234, 167);
            this.listView1.TabIndex = 3;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.ItemActivate += new System.EventHandler(this.listView1_ItemActivate);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Stolik";
            this.columnHeader1.Width = 80;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "-";
            this.columnHeader2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnHeader2.Width = 10;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Suma";
            this.columnHeader3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeader3.Width = 70;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "W";
            this.columnHeader4.Width = 60;
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.Add(this.menuItem3);
            this.contextMenu1.MenuItems.Add(this.menuItem4);
            this.contextMenu1.MenuItems.Add(this.menuItem7);
            this.contextMenu1.MenuItems.Add(this.menuItem6);
            this.contextMenu1.MenuItems.Add(this.menuItem5);
            this.contextMenu1.MenuItems.Add(this.menuItem2);
            this.contextMenu1.MenuItems.Add(this.menuItem9);
            this.contextMenu1.MenuItems.Add(this.menuItem8);
            this.contextMenu1.MenuItems.Add(this.menuItem1);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "Usuń";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Text = "Nowy";
            this.menuItem3.Click += new System.EventHandler(this.buttonNowy_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Text = "Kontynuuj";
            this.menuItem4.Click += new System.EventHandler(this.buttonKontynuuj_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Text = "-";
            // 
            // menuItem6
            // 
            this.menuItem6.Text = "Rozlicz";
            this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Text = "-";
            // 
            // menuItem2
            // 
            this.menuItem2.Text = "Podziel";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // menuItem9
            // 
            this.menuItem9.Text = "Połącz";
            this.menuItem9.Click += new System.EventHandler(this.menuItem9_Click);
            // 
            // menuItem8
            // 
            this.menuItem8.Text = "-";
            // 
            // buttonKontynuuj
            // 
            this.buttonKontynuuj.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(165)))), ((int)(((byte)(16)))));
            this.buttonKontynuuj.Location = new System.Drawing.Point(73, 28);
            this.buttonKontynuuj.Name = "buttonKontynuuj";
            this.buttonKontynuuj.Size = new System.Drawing.Size(76, 21);
            this.buttonKontynuuj.TabIndex = 4;
            this.buttonKontynuuj.Text = "Kontynuuj";
            this.buttonKontynuuj.Click += new System.EventHandler(this.buttonKontynuuj_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Navy;
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new System.Drawing.Point(26, 115);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(184, 20);
            this.panel1.Visible = false;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Navy;
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(2, 2);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(180, 16);
            this.label1.Text = "Trwa wysyłanie zamówień...";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // buttonRozlicz
            // 
            this.buttonRozlicz.BackColor = System.Drawing.Color.Yellow;
            this.buttonRozlicz.Location = new System.Drawing.Point(161, 28);
            this.buttonRozlicz.Name = "buttonRozlicz";
            this.buttonRozlicz.Size = new System.Drawing.Size(64, 21);
            this.buttonRozlicz.TabIndex = 6;
            this.buttonRozlicz.Text = "Rozlicz";
            this.buttonRozlicz.Click += new System.EventHandler(this.buttonRozlicz_Click);
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(91)))), ((int)(((byte)(160)))));
            this.label2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(0, 6);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(240, 16);
            this.label2.Text = "Otwarte rachunki";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Black;
            this.panel2.Controls.Add(this.panel3);
            this.panel2.Location = new System.Drawing.Point(21, 93);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(198, 75);
            this.panel2.Visible = false;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(91)))), ((int)(((byte)(160)))));
            this.panel3.Controls.Add(this.button7);
            this.panel3.Controls.Add(this.button6);
            this.panel3.Controls.Add(this.label3);
            this.panel3.Location = new System.Drawing.Point(2, 2);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(194, 71);
            // 
            // button7
            // 
            this.button7.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(165)))), ((int)(((byte)(16)))));
            this.button7.Location = new System.Drawing.Point(124, 40);
            this.button7.Name = "button7";
            this.button7.Size = new System.Drawing.Size(37, 21);
            this.button7.TabIndex = 5;
            this.button7.Text = "Nie";
            this.button7.Click += new System.EventHandler(this.button7_Click);
            // 
            // button6
            // 
            this.button6.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(165)))), ((int)(((byte)(16)))));
            this.button6.Location = new System.Drawing.Point(35, 40);
            this.button6.Name = "button6";
            this.button6.Size = new System.Drawing.Size(37, 21);
            this.button6.TabIndex = 4;
            this.button6.Text = "Tak";
            this.button6.Click += new System.EventHandler(this.button6_Click);
            // 
            // label3
            // 
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(3, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(188, 16);
            this.label3.Text = "Czy na pewno usunąć rachunek ?";
            // 
            // buttonWyslij
            // 
            this.buttonWyslij.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(165)))), ((int)(((byte)(16)))));
            this.buttonWyslij.Location = new System.Drawing.Point(15, 228);
            this.buttonWyslij.Name = "buttonWyslij";
            this.buttonWyslij.Size = new System.Drawing.Size(64, 21);
            this.buttonWyslij.TabIndex = 8;
            this.buttonWyslij.Text = "Wyślij";
            this.buttonWyslij.Click += new System.EventHandler(this.buttonWyslij_Click);
            // 
            // panelPolaczenie
            // 
            this.panelPolaczenie.BackColor = System.Drawing.Color.Lime;
            this.panelPolaczenie.Controls.Add(this.label4);
            this.panelPolaczenie.Location = new System.Drawing.Point(15, 224);
            this.panelPolaczenie.Name = "panelPolaczenie";
            this.panelPolaczenie.Size = new System.Drawing.Size(210, 25);
            this.panelPolaczenie.Visible = false;
            this.panelPolaczenie.Click += new System.EventHandler(this.panelPolaczenie_Click);
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.label4.Location = new System.Drawing.Point(3, 4);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(204, 17);
            this.label4.Text = "Wybierz drugi rachunek";
            this.label4.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelKelner
            // 
            this.labelKelner.Location = new System.Drawing.Point(3, 252);
            this.labelKelner.Name = "labelKelner";
            this.labelKelner.Size = new System.Drawing.Size(234, 14);
            this.labelKelner.Text = "labelKelner";
            // 
            // Rachunki
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(91)))), ((int)(((byte)(160)))));
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.Controls.Add(this.labelKelner);
            this.Controls.Add(this.panelPolaczenie);
            this.Controls.Add(this.buttonWyslij);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.buttonRozlicz);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.buttonKontynuuj);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.buttonNowy);
            this.Controls.Add(this.buttonWyloguj);
            this.Menu = this.mainMenu1;
            this.Name = "Rachunki";
            this.Text = "OBREVEL mobile";
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panelPolaczenie.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Creates a bill: it gets a table number, resolves it to an ID_ST, computes the bill's
		/// position on that table and inserts a RACHUNKI row for the current user. It then opens
		/// the order form on that row and afterwards recalculates or removes the bill through
		/// zamkniecie_zam.
		/// </summary>
		private void buttonNowy_Click(object sender, System.EventArgs e)
		{
			//
			if (Konfiguracja.CzyWiFiZawszeOn())
			{
				// The same call opens buttonKontynuuj_Click and buttonRozlicz_Click, and it runs
				// only when Konfiguracja.CzyWiFiZawszeOn is true.
				Polaczenia.drugi_watek();
			}
			//
			// pytamy o nr stolika
			if (Konfiguracja.CzySaleStoly())
			{
				// With this setting on, the number comes from the Sale_stoly picker; OK stores
				// GetActiveTableNo, and any other result stores 0.
				Sale_stoly ssol = new Sale_stoly();
				if (ssol.ShowDialog() == DialogResult.OK)
				{
					glob.nr_stolika_akt = ssol.GetActiveTableNo();
				}
				else
				{
					glob.nr_stolika_akt = 0;
				}
				ssol.Dispose();
			}
			else
			{
				// Otherwise the Rabil form is reused as a keypad, relabelled and cleared for this
				// use, and the typed text is converted with Convert.ToInt32.
				Rabil frm = new Rabil();
				frm.label1.Text = "Podaj nr stolika";
				frm.button_przecinek.Enabled = false;
				frm.textBox1.Text = "";
				frm.textBox1.Focus();
				if (frm.ShowDialog() == DialogResult.OK)
				{
					glob.nr_stolika_akt = Convert.ToInt32(frm.textBox1.Text);
				}
				else
				{
					// Cancelling the keypad, like the picker, leaves no table, so no bill is created.
					glob.nr_stolika_akt = 0;
				}
				frm.button_przecinek.Enabled = true;
				frm.Dispose();
			}
			//
			if (glob.nr_stolika_akt > 0)
			{
				//
				fun.q1ms("select ID_ST from STOLY where NR_ST like '" + glob.nr_stolika_akt.ToString() + "'");
				// NR_ST is matched as text against the typed number. With no match the method
				// stops before any bill is inserted.
				if (!glob.rekordyms1.Read())
				{
					Mess.DoWarning("Nie ma takiego stolika !");
					return;
				}
				glob.stolik_akt = ((System.Int32)(glob.rekordyms1["ID_ST"]));
				//
				// wyliczenie kolejności rachunku na stoliku
				glob.poz_st_akt = Bills.WyznaczNrRachNaStoliku(glob.stolik_akt);
				//
				// dodawanie rachunku
				string query = "insert into RACHUNKI (ID_RACH, ID_FO, NR_RACH, CALY_NR_RACH, ID_ST, POZ_ST, ID_UZ, WART_BU, WYS, PROBNY)";
				// Zeros and an empty CALY_NR_RACH fill the fields this form does not set. WYS 0
				// makes the new row show with an empty state mark, so it can be settled, split or
				// merged.
				query = query + " values(0, 1, 0, '', '" + glob.stolik_akt.ToString() + "', '" + glob.poz_st_akt.ToString() + "', '" + Sesja.GetIdUz().ToString() + "','0','0','0')";
				fun.mbdms(query);
				// IdentyfikatorOstatniegoRach is relied on to return the row just inserted; the
				// order form and zamkniecie_zam work on it through glob.rachunek_akt.
				glob.rachunek_akt = Bills.IdentyfikatorOstatniegoRach();
				Zamowienie zam = new Zamowienie();
				zam.ShowDialog();
				// zamkniecie_zam must run after the order form closes and before filtrow_rach, so
				// the list shows the new total and state, or no row if the bill was removed.
				zamkniecie_zam();
				zam.Dispose();
				filtrow_rach();
			}
		}

		/// <summary>
		/// On a form shown with ShowDialog, setting DialogResult closes it and hands OK back to the
		/// caller.
		/// </summary>
		private void buttonWyloguj_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Reopens the focused bill in the order form. A row marked "/" (WYS 4, as set by
		/// polacz_rachunki) is refused. A bill whose print counter PROBNY is above zero opens only
		/// when Uprawnienia.zm_po_druk_rach_prob is 1.
		/// </summary>
		private void buttonKontynuuj_Click(object sender, System.EventArgs e)
		{
			//
			if (Konfiguracja.CzyWiFiZawszeOn())
			{
				Polaczenia.drugi_watek();
			}
			//
			try
			{
				// With no focused row, FocusedItem is null and the exception lands in the catch,
				// which says a bill must be chosen. Any other exception in the block, including
				// one from the order form, shows the same message.
				if (listView1.FocusedItem.SubItems[3].Text != "/")
				{
					glob.rachunek_akt = Convert.ToInt32(listView1.FocusedItem.SubItems[4].Text);
					glob.nr_stolika_akt = Convert.ToInt32(listView1.FocusedItem.SubItems[5].Text);
					glob.poz_st_akt = Convert.ToInt32(listView1.FocusedItem.SubItems[7].Text);
					glob.probny = Convert.ToInt32(listView1.FocusedItem.SubItems[8].Text);
					//
					if (glob.probny == 0 || (glob.probny > 0 && Uprawnienia.zm_po_druk_rach_prob == 1))
					{
						// Follows the same open, close, recalculate and refresh order as
						// buttonNowy_Click.
						Zamowienie zam = new Zamowienie();
						zam.ShowDialog();
						zamkniecie_zam();
						zam.Dispose();
						filtrow_rach();
					}
					else
					{
						Mess.DoWarning("Nie masz uprawnień do modyfikacji po wydruku rachunku próbnego !");
					}
				}
				else
				{
					Mess.DoWarning("Musisz najpierw wysłać podział rachunku !");
				}
			}
			catch (Exception)
			{
				Mess.DoWarning("Musisz wybrać rachunek !");
			}
		}

		//
		public void zamkniecie_zam()
		{
			// usuwanie pozycji "na minusie" o ile jest ich liczba równa liczbie anulowanych (zakończenie korekcji)
			fun.mbdms("delete from POZRACH " +
				"where (NR_POZ_KOR in " +
				"(select NR_POZ " +
				"from POZRACH " +
				"where ((NR_POZ < 0) and (ILOSC = ILOSC_POP) and (ID_R = " + glob.rachunek_akt.ToString() + ")))) " +
				"and (ID_R = " + glob.rachunek_akt.ToString() + ")");
			// usuwanie pozycji korekcyjnych
			fun.mbdms("delete from POZRACH " +
				"where (NR_POZ < 0) and (ILOSC = ILOSC_POP) and (ID_R = " + glob.rachunek_akt.ToString() + ")");
			// jeśli po zamknięciu korekty są jakieś pozycje (w tym anulowane) to aktualizacja rachunku
			if (Bills.WyznaczIloscPozycjiRach(glob.rachunek_akt, true) > 0)
			{
				// Runs when the bill still has items after the two deletes above, which must run
				// in that order. The first deletes rows linked through NR_POZ_KOR to correction
				// rows (NR_POZ below zero) whose ILOSC equals ILOSC_POP, and the second deletes
				// those correction rows. Swapped, the subquery would find nothing and the linked
				// rows would remain.
				string query;
				query = "update RACHUNKI";
				// The sum goes into a quoted SQL literal with any comma turned into a dot; under a
				// comma culture 123,45 becomes '123.45'.
				query = query + " set WART_BU = '" + Bills.WyznaczSumeRach(glob.rachunek_akt).ToString().Replace(',', '.');
				//
				// ustawienie stanu rachunku - jeśli istnieje korekcja to serwer (jeśli moduł mobile) lub program STAWkA (jeśli nie jest ustawiony serwer) wydrukują korektę
				fun.q1ms("select COUNT(*) from POZRACH where ((ILOSC <> ILOSC_POP) or (WART_JB <> WART_JB_POP)) and (ID_R = " + glob.rachunek_akt.ToString() + ")");
				glob.rekordyms1.Read();
				// The boolean "count > 0" becomes WYS 1 or 0. For example, one row with ILOSC 3
				// and ILOSC_POP 2 gives a count of 1, so WYS becomes 1 and the list marks the bill
				// "#".
				query = query + "', WYS = " + Convert.ToInt32(((System.Int32)(glob.rekordyms1[0]))>0).ToString();
				query = query + " where ID_R = " + glob.rachunek_akt.ToString();
				fun.mbdms(query);
			}
			else // w przeciwnym wypadku usuwamy rachunek
			{
				// With no rows left at all, the bill record itself is removed.
				Bills.UsunRach(glob.rachunek_akt);
			}
		}
		//
		public void filtrow_rach()
		{
			// Rebuilds the list from every RACHUNKI row joined to its STOLY row, ordered by table
			// number and then position. A bill whose ID_ST has no table row does not appear.
			listView1.Items.Clear();
			fun.q1ms("select ST.NR_ST, ST.NAZWA_ST, RA.POZ_ST, RA.WART_BU, RA.ID_R, RA.WYS, RA.ID_ST, RA.PROBNY from RACHUNKI RA inner join STOLY ST on RA.ID_ST = ST.ID_ST order by ST.NR_ST, RA.POZ_ST");
			while (glob.rekordyms1.Read())
			{
				// Slot 0 holds the label, 1 the spacer "-", 2 the total and 3 the state mark;
				// slots 4 to 8 hold the bill id, table number, table id, position and PROBNY, past
				// the four visible columns.
				string[] T_dane_tabeli = new string[9];
				string stan = Convert.ToString((System.Int32)(glob.rekordyms1["WYS"]));
				// Maps WYS to a mark: 1 gives "#", 2 or 5 give "##", 3 or 6 give "!!!", 4 gives
				// "/", and any other value gives "". The handlers below test these marks, not WYS
				// itself.
				if (stan == "1")
				{
					stan = "#";
				}
				else if (stan == "2" || stan == "5")
				{
					stan = "##";
				}
				else if (stan == "3" || stan == "6")
				{
					stan = "!!!";
				}
				else if (stan == "4")
				{
					stan = "/";
				}
				else
				{
					stan = "";
				}
				T_dane_tabeli[3] = stan;
				// Table 12, position 1 gives "12 (1)"; a non-empty NAZWA_ST is appended after a
				// slash, as in "12 (1)/A".
				string stolik = Convert.ToString((System.Int32)(glob.rekordyms1["NR_ST"])) + " (" + Convert.ToString((System.Int32)(glob.rekordyms1["POZ_ST"])) + ")";
				if (((string)(glob.rekordyms1["NAZWA_ST"])) != "")
				{
					stolik = stolik + "/" + ((string)(glob.rekordyms1["NAZWA_ST"]));
				}
				T_dane_tabeli[0] = stolik;
				// Convert.ToString formats the decimal with the current culture, so the shown
				// total uses the device's decimal separator.
				T_dane_tabeli[2] = Convert.ToString((System.Decimal)(glob.rekordyms1["WART_BU"]));
				//
				// identyfikator rachunku
				T_dane_tabeli[4] = Convert.ToString((System.Int32)(glob.rekordyms1["ID_R"]));
				// nr stolika
				T_dane_tabeli[5] = Convert.ToString((System.Int32)(glob.rekordyms1["NR_ST"]));
				// identyfikator stolika
				T_dane_tabeli[6] = Convert.ToString((System.Int32)(glob.rekordyms1["ID_ST"]));
				//
				// nr rachunku
				T_dane_tabeli[7] = Convert.ToString((System.Int32)(glob.rekordyms1["POZ_ST"]));
				// probny
				T_dane_tabeli[8] = Convert.ToString((System.Int32)(glob.rekordyms1["PROBNY"]));
				//
				T_dane_tabeli[1] = "-";
				//
				listView1.Items.Add(new ListViewItem(T_dane_tabeli));
			}
		}

		/// <summary>
		/// Sends queued work in two phases: bills at WYS 1 as orders, then bills at WYS 4 as split
		/// or merge results. Each phase writes a POCKET header, one TEMP_11 row per item and a
		/// final ETAP update over the second connection. The busy notice and WiFi handling wrap
		/// both phases.
		/// </summary>
		private void buttonWyslij_Click(object sender, System.EventArgs e)
		{
			// aktualizacja z 2 na 1
			fun.mbdms("update RACHUNKI set WYS = 1 where (WYS = 2)");
			// jeśli coś jest do wysłania
			fun.q1ms("select COUNT(*) from RACHUNKI where (WYS = 1) or (WYS = 4)");
			// Before counting, bills left at WYS 2 by an earlier send go back to 1 and are
			// retried. If no bill is at 1 or 4, nothing else happens: no notice, no WiFi.
			glob.rekordyms1.Read();
			if (((System.Int32)(glob.rekordyms1[0])) > 0)
			{
				panel1.Visible = true;
				// Refresh paints the notice before the blocking connection work starts.
				Refresh();
				//
				Polaczenia.WlaczWiFi(15, false);
				if (Polaczenia.CzyPolaczony())
				{
					// Both phases need WiFi to report a connection and FbPolacz to succeed.
					// Otherwise nothing is sent, the bills stay at WYS 1 or 4, and only the WiFi
					// and the notice are reset.
					if (Baza.FbPolacz(7))
					{
						// If the check fails, neither phase runs, but the list is still rebuilt
						// and the connection closed.
						if (Licencja.Sprawdz())
						{
							// wysyłanie
							try
							{
								fun.q1ms("select RA.ID_ST, RA.ID_R, ST.NR_ST, RA.POZ_ST, RA.PROBNY from RACHUNKI RA inner join STOLY ST on RA.ID_ST = ST.ID_ST where RA.WYS = 1");
								while(glob.rekordyms1.Read())
								{
									//
									fun.q2ms("select sum(ILOSC_POP) as IL_POP, sum(WART_JB_POP) as WART_POP from POZRACH where ID_R = " + ((System.Int32)(glob.rekordyms1["ID_R"])).ToString());
									glob.rekordyms2.Read();
									// These are sums over what was last sent. Zero quantity means
									// the bill has never been sent.
									decimal ilosc_pop = ((System.Decimal)(glob.rekordyms2["IL_POP"]));
									decimal wart_pop = ((System.Decimal)(glob.rekordyms2["WART_POP"]));
									bool rachobcy = Bills.CzyToObcyRach(((System.Int32)(glob.rekordyms1["ID_ST"])), ((System.Int32)(glob.rekordyms1["POZ_ST"])));
									bool rachnasz = Bills.CzyToNaszRach(((System.Int32)(glob.rekordyms1["ID_ST"])), ((System.Int32)(glob.rekordyms1["POZ_ST"])));
									// A bill is sent when it was never sent and Bills flags it as
									// neither foreign nor ours, or when something was sent and it
									// is ours. For example, a sent bill that is not ours falls to
									// the final else and gets WYS 3.
									if ((ilosc_pop == 0 && rachobcy == false && rachnasz == false) || ((ilosc_pop>0 || wart_pop>0) && rachnasz==true))
									{
										string query;

										//
										query = "insert into POCKET (ID_ST, POZ_ST, KOMP, ID_UZ, IL_OSOB, ETAP, SERVER_MOBILE, PROBNY)";
										// The header goes in with IL_OSOB 2 and ETAP 1; the items
										// follow under its id.
										query = query + " values('" + ((System.Int32)(glob.rekordyms1["ID_ST"])).ToString();
										query = query + "','" + ((System.Int32)(glob.rekordyms1["POZ_ST"])).ToString();
										query = query + "','" + Sesja.GetKomp();
										query = query + "','" + Sesja.GetIdUz().ToString();
										query = query + "','2";
										query = query + "','1";
										query = query + "','" + UstawieniaPolaczen.GetSerwerMobile();
										query = query + "','" + ((System.Int32)(glob.rekordyms1["PROBNY"])).ToString();
										query = query + "')";
										fun.mbdfb(query);
										//
										fun.q1fb("select max(ID_POCKET) as IDPOCKET from POCKET where (KOMP = '" + Sesja.GetKomp() + "') and (ETAP = 1)");
										glob.rekordyfb.Read();
										// The id is taken as the highest ID_POCKET for this
										// terminal at ETAP 1. This relies on the header just
										// written being the newest one at that stage.
										int id_pocket = ((System.Int32)(glob.rekordyfb["IDPOCKET"]));
										fun.q2ms("select NR_POZ,NR_POZ_KOR,ID_TW,ILOSC,WART_JN,KOD_VAT,WART_JB,VAT_P,UPUST_P,UPUST_KW,WART_NU,WART_BU,WART_VU,UWAGI_POZ,ILOSC_POP,ZN_WAGA,ZN_CENA,PRIORYTET from POZRACH where ID_R = " + ((System.Int32)(glob.rekordyms1["ID_R"])).ToString());
										while (glob.rekordyms2.Read())
										{
											// Each item is copied field by field. F and STR are
											// empty, KOSZT and POM are 0, and decimals use a dot
											// separator.
											query=
												"insert into TEMP_11" +
												" (ID_POCKET,NR_POZ,NR_POZ_KOR,ID_TW,ILOSC,WART_JN,KOD_VAT,WART_JB,VAT_P,UPUST_P,UPUST_KW,WART_NU,WART_BU,WART_VU,UWAGI_POZ,F,KOSZT,KOMP,STR,ILOSC_POP,PRIORYTET,POM,ZN_WAGA,ZN_CENA)" +
												" values('" + id_pocket.ToString();
											query = query + "','" + ((System.Int32)(glob.rekordyms2["NR_POZ"])).ToString();
											query = query + "','" + ((System.Int32)(glob.rekordyms2["NR_POZ_KOR"])).ToString();
											query = query + "','" + ((System.Int32)(glob.rekordyms2["ID_TW"])).ToString();
											query = query + "','" + ((System.Decimal)(glob.rekordyms2["ILOSC"])).ToString().Replace(',', '.');
											query = query + "','" + ((System.Decimal)(glob.rekordyms2["WART_JN"])).ToString().Replace(',', '.');
											query = query + "','" + ((String)(glob.rekordyms2["KOD_VAT"]));
											query = query + "','" + ((System.Decimal)(glob.rekordyms2["WART_JB"])).ToString().Replace(',', '.');
											query = query + "','" + ((System.Decimal)(glob.rekordyms2["VAT_P"])).ToString().Replace(',', '.');
											query = query + "','" + ((System.Decimal)(glob.rekordyms2["UPUST_P"])).ToString().Replace(',', '.');
											query = query + "','" + ((System.Decimal)(glob.rekordyms2["UPUST_KW"])).ToString().Replace(',', '.');
											query = query + "','" + ((System.Decimal)(glob.rekordyms2["WART_NU"])).ToString().Replace(',', '.');
											query = query + "','" + ((System.Decimal)(glob.rekordyms2["WART_BU"])).ToString().Replace(',', '.');
											query = query + "','" + ((System.Decimal)(glob.rekordyms2["WART_VU"])).ToString().Replace(',', '.');
											// Apostrophes in the remark are doubled so the text
											// stays inside its quoted literal.
											query = query + "','" + ((String)(glob.rekordyms2["UWAGI_POZ"])).Replace("'", "''");
											query = query + "','";
											query = query + "','0";
											query = query + "','" + Sesja.GetKomp();
											query = query + "','";
											query = query + "','" + ((System.Decimal)(glob.rekordyms2["ILOSC_POP"])).ToString().Replace(',', '.');
											query = query + "','" + ((System.Int32)(glob.rekordyms2["PRIORYTET"])).ToString();
											query = query + "','0";
											query = query + "','" + ((System.Int32)(glob.rekordyms2["ZN_WAGA"])).ToString();
											query = query + "','" + ((System.Int32)(glob.rekordyms2["ZN_CENA"])).ToString();
											query = query + "')";
											fun.mbdfb(query);
										}
										// ETAP becomes 2 only after every item row is written. The
										// local copy is then matched to what was sent: correction
										// rows and their minus rows are deleted, and ILOSC_POP and
										// WART_JB_POP take ILOSC and WART_JB. The next
										// zamkniecie_zam comparison therefore starts from no
										// changes.
										fun.mbdfb("update POCKET set ETAP = '2' where ID_POCKET = " + id_pocket.ToString());
										// usunięcie pozycji korekcyjnych
										fun.mbdms("delete from POZRACH where ((NR_POZ < 0) and (ID_R = " + ((System.Int32)(glob.rekordyms1["ID_R"])).ToString() + "))");
										// usunięcie pozycji na "minusie"
										fun.mbdms("delete from POZRACH where ((NR_POZ_KOR < 0) and (ID_R = " + ((System.Int32)(glob.rekordyms1["ID_R"])).ToString() + "))");
										// ustawienie wyslanej ilosci = rzeczywista ilosc
										fun.mbdms("update POZRACH set ILOSC_POP = ILOSC, WART_JB_POP = WART_JB where ID_R = " + ((System.Int32)(glob.rekordyms1["ID_R"])).ToString());
										// jeśli nie ma pozycji
										if (Bills.WyznaczIloscPozycjiRach(((System.Int32)(glob.rekordyms1["ID_R"])), false) == 0)
										{
											// A bill left with no items after the cleanup is
											// removed.
											Bills.UsunRach(((System.Int32)(glob.rekordyms1["ID_R"])));
										}
									} // jeśli obcy rachunek
									else if (ilosc_pop == 0 && rachobcy == true)
									{
										// A never-sent bill flagged foreign gets WYS 2 ("##"). The
										// first update of the next send returns it to 1, so it is
										// retried.
										fun.mbdms("update RACHUNKI set WYS = 2 where ID_R = " + ((System.Int32)(glob.rekordyms1["ID_R"])).ToString());
									}
									// jeśli zajęty rachunek
									else
									{
										// Every other case gets WYS 3 ("!!!"). That blocks
										// settling and lets menuItem1_Click delete the bill.
										fun.mbdms("update RACHUNKI set WYS = 3 where ID_R = " + ((System.Int32)(glob.rekordyms1["ID_R"])).ToString());
									}
								}
								// Only rows still at WYS 1, the ones sent above, drop to 0; rows
								// moved to 2 or 3 keep their state. If an exception stops the
								// loop, this update is skipped and the unprocessed bills stay at
								// 1.
								fun.mbdms("update RACHUNKI set WYS = 0 where WYS = 1");
							}
							catch (Exception)
							{
								Mess.DoWarning("Nastąpił problem z wysłaniem rachunku !");
							}
							// podział
							try
							{
								// The second phase handles bills at WYS 4, as left by
								// polacz_rachunki.
								fun.q1ms("select RA.ID_ST, RA.ID_R, ST.NR_ST, RA.POZ_ST, RA.PROBNY from RACHUNKI RA inner join STOLY ST on RA.ID_ST = ST.ID_ST where RA.WYS = 4");
								while (glob.rekordyms1.Read())
								{
									// sprawdzamy czy rachunek nie jest zajęty
									bool rachobcy = Bills.CzyToObcyRach(((System.Int32)(glob.rekordyms1["ID_ST"])), ((System.Int32)(glob.rekordyms1["POZ_ST"])));
									// jeśli nasz rachunek, albo obecny
									if (rachobcy == false)
									{
										string query;
										//
										query = "insert into POCKET (ID_ST, POZ_ST, KOMP, ID_UZ, IL_OSOB, ETAP, SERVER_MOBILE, PROBNY)";
										// The header uses IL_OSOB 1 and ETAP 4 and is moved to
										// ETAP 5 after its items. Unlike the first phase, local
										// corrections and the sent values are left untouched.
										query = query + " values('" + ((System.Int32)(glob.rekordyms1["ID_ST"])).ToString();
										query = query + "','" + ((System.Int32)(glob.rekordyms1["POZ_ST"])).ToString();
										query = query + "','" + Sesja.GetKomp();
										query = query + "','" + Sesja.GetIdUz().ToString();
										query = query + "','1";
										query = query + "','4";
										query = query + "','" + UstawieniaPolaczen.GetSerwerMobile();
										query = query + "','" + ((System.Int32)(glob.rekordyms1["PROBNY"])).ToString();
										query = query + "')";
										fun.mbdfb(query);
										//
										fun.q1fb("select max(ID_POCKET) as IDPOCKET from POCKET where ((KOMP = '" + Sesja.GetKomp() + "') and (ETAP = 4))");
										glob.rekordyfb.Read();
										// The id is looked up the same way as in the first phase,
										// but at ETAP 4.
										int id_pocket = ((System.Int32)(glob.rekordyfb["IDPOCKET"]));
										fun.q2ms("select NR_POZ,NR_POZ_KOR,ID_TW,ILOSC,WART_JN,KOD_VAT,WART_JB,VAT_P,UPUST_P,UPUST_KW,WART_NU,WART_BU,WART_VU,UWAGI_POZ,ILOSC_POP,ZN_WAGA,ZN_CENA,PRIORYTET from POZRACH where ID_R = " + ((System.Int32)(glob.rekordyms1["ID_R"])).ToString());
										while (glob.rekordyms2.Read())
										{
											// The item rows have the same shape and constants as
											// in the first phase.
											query=
												"insert into TEMP_11" +
												" (ID_POCKET,NR_POZ,NR_POZ_KOR,ID_TW,ILOSC,WART_JN,KOD_VAT,WART_JB,VAT_P,UPUST_P,UPUST_KW,WART_NU,WART_BU,WART_VU,UWAGI_POZ,F,KOSZT,KOMP,STR,ILOSC_POP,PRIORYTET,POM,ZN_WAGA,ZN_CENA)" +
												" values('" + id_pocket.ToString();
											query = query + "','" + ((System.Int32)(glob.rekordyms2["NR_POZ"])).ToString();
											query = query + "','" + ((System.Int32)(glob.rekordyms2["NR_POZ_KOR"])).ToString();
											query = query + "','" + ((System.Int32)(glob.rekordyms2["ID_TW"])).ToString();
											query = query + "','" + ((System.Decimal)(glob.rekordyms2["ILOSC"])).ToString().Replace(',', '.');
											query = query + "','" + ((System.Decimal)(glob.rekordyms2["WART_JN"])).ToString().Replace(',', '.');
											query = query + "','" + ((String)(glob.rekordyms2["KOD_VAT"]));
											query = query + "','" + ((System.Decimal)(glob.rekordyms2["WART_JB"])).ToString().Replace(',', '.');
											query = query + "','" + ((System.Decimal)(glob.rekordyms2["VAT_P"])).ToString().Replace(',', '.');
											query = query + "','" + ((System.Decimal)(glob.rekordyms2["UPUST_P"])).ToString().Replace(',', '.');
											query = query + "','" + ((System.Decimal)(glob.rekordyms2["UPUST_KW"])).ToString().Replace(',', '.');
											query = query + "','" + ((System.Decimal)(glob.rekordyms2["WART_NU"])).ToString().Replace(',', '.');
											query = query + "','" + ((System.Decimal)(glob.rekordyms2["WART_BU"])).ToString().Replace(',', '.');
											query = query + "','" + ((System.Decimal)(glob.rekordyms2["WART_VU"])).ToString().Replace(',', '.');
											query = query + "','" + ((String)(glob.rekordyms2["UWAGI_POZ"])).Replace("'", "''");
											query = query + "','";
											query = query + "','0";
											query = query + "','" + Sesja.GetKomp();
											query = query + "','";
											query = query + "','" + ((System.Decimal)(glob.rekordyms2["ILOSC_POP"])).ToString().Replace(',', '.');
											query = query + "','" + ((System.Int32)(glob.rekordyms2["PRIORYTET"])).ToString();
											query = query + "','0";
											query = query + "','" + ((System.Int32)(glob.rekordyms2["ZN_WAGA"])).ToString();
											query = query + "','" + ((System.Int32)(glob.rekordyms2["ZN_CENA"])).ToString();
											query = query + "')";
											fun.mbdfb(query);
										}
										// ETAP 5 is written only once every item of this header is
										// in TEMP_11.
										fun.mbdfb("update POCKET set ETAP = '5' where ID_POCKET = " + id_pocket.ToString());
										// jeśli nie ma pozycji
										if (Bills.WyznaczIloscPozycjiRach(((System.Int32)(glob.rekordyms1["ID_R"])), false) == 0)
										{
											Bills.UsunRach(((System.Int32)(glob.rekordyms1["ID_R"])));
										}
									} // jeśli obcy rachunek
									else // (rachobcy == true)
									{
										// A bill flagged foreign gets WYS 5, which the list also
										// marks "##".
										fun.mbdms("update RACHUNKI set WYS = 5 where ID_R = " + ((System.Int32)(glob.rekordyms1["ID_R"])).ToString());
									}
								}
								// As in the first phase: only processed rows still at 4 drop to 0,
								// and an exception skips this update.
								fun.mbdms("update RACHUNKI set WYS = 0 where WYS = 4");
							}
							catch (Exception)
							{
								Mess.DoWarning("Nastąpił problem z podziałem rachunku !");
							}
						}
						else
						{
							Mess.DoWarning("Przekroczono liczbę terminali przenośnych ! Ich liczba jest większa niż wynika to z wykupionej licencji ! Polecenie nie zostało wykonane !");
						}
						// filtrujemy ponownie rachunki
						filtrow_rach();
						// zamkniecie polaczenia FB
						glob.bazafb.Close();
					}
				}
				// These steps run whenever something was queued, whether or not the connection
				// succeeded.
				if (!Konfiguracja.CzyWiFiZawszeOn())
				{
					Polaczenia.wifi_off();
				}
				panel1.Visible = false;
			}
		}

		/// <summary>
		/// Opens the settlement form for the focused bill. The bill must have no item with ZN_WAGA
		/// or ZN_CENA equal to 2, and its state mark must be empty.
		/// </summary>
		private void buttonRozlicz_Click(object sender, System.EventArgs e)
		{
			//
			if (Konfiguracja.CzyWiFiZawszeOn())
			{
				Polaczenia.drugi_watek();
			}
			//
			try
			{
				// bez rachunków z niewycenionymi pozycjami na wadze lub z cenami dnia
				int id_r_wybr = Convert.ToInt32(listView1.FocusedItem.SubItems[4].Text);
				// The focused row's id is parsed first, so a missing selection also ends in the
				// catch.
				string s1 = "select COUNT(*) from POZRACH where ((ZN_WAGA = 2) or (ZN_CENA = 2)) and (ID_R = " + id_r_wybr.ToString() + ")";
				fun.q1ms(s1);
				glob.rekordyms1.Read();
				if (((System.Int32)(glob.rekordyms1[0])) == 0)
				{
					if (listView1.FocusedItem.SubItems[3].Text == "")
					{
						glob.rachunek_akt = Convert.ToInt32(listView1.FocusedItem.SubItems[4].Text);
						glob.nr_stolika_akt = Convert.ToInt32(listView1.FocusedItem.SubItems[5].Text);
						glob.stolik_akt = Convert.ToInt32(listView1.FocusedItem.SubItems[6].Text);
						glob.poz_st_akt = Convert.ToInt32(listView1.FocusedItem.SubItems[7].Text);
						glob.probny = Convert.ToInt32(listView1.FocusedItem.SubItems[8].Text);
						Rozliczenie roz = new Rozliczenie();
						roz.label1.Text = "Stolik nr " + glob.nr_stolika_akt.ToString() + " (" + glob.poz_st_akt.ToString() + ")";
						// The total is handed over as the list's display text, not re-read from
						// the database.
						roz.label3.Text = listView1.FocusedItem.SubItems[2].Text;
						roz.ShowDialog();
						roz.Dispose();
						filtrow_rach();
					}
					else
					{
						// "#" and "##" each get their own warning. A "/" row falls through both
						// tests and nothing happens.
						if (listView1.FocusedItem.SubItems[3].Text == "#" || listView1.FocusedItem.SubItems[3].Text == "##")
						{
							Mess.DoWarning("Najpierw musisz wysłać zamówienie !");
						}
						if (listView1.FocusedItem.SubItems[3].Text == "!!!")
						{
							Mess.DoWarning("Tego rachunku nie można rozliczyć !");
						}
					}
				}
				else
				{
					Mess.DoWarning("Nie można rozliczyć rachunku, na którym pozostały niewycenione pozycje !");
				}
			}
			catch(Exception)
			{
				Mess.DoWarning("Musisz wybrać rachunek !");
			}
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Only bills marked "!!!" by a failed send can be deleted here. The id is stored
				// and the confirmation overlay is shown.
				if (listView1.FocusedItem.SubItems[3].Text == "!!!")
				{
					glob.rachunek_akt = Convert.ToInt32(listView1.FocusedItem.SubItems[4].Text);
					panel2.Visible = true;
					Refresh();
				}
				else
				{
					Mess.DoWarning("Tego rachunku nie można usunąć w ten sposób !");
				}
			}
			catch(Exception)
			{
				Mess.DoWarning("Musisz wybrać rachunek !");
			}
		}

		/// <summary>
		/// Closes the overlay without deleting anything; glob.rachunek_akt keeps the chosen id.
		/// </summary>
		private void button7_Click(object sender, System.EventArgs e)
		{
			panel2.Visible = false;
		}

		/// <summary>
		/// Items are deleted before the bill record, then the overlay closes and the list is
		/// rebuilt.
		/// </summary>
		private void button6_Click(object sender, System.EventArgs e)
		{
			Bills.UsunWszystkiePozycjeRach(glob.rachunek_akt);
			Bills.UsunRach(glob.rachunek_akt);
			panel2.Visible = false;
			filtrow_rach();
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			// Here a missing selection is tested directly instead of relying on a catch.
			if (listView1.FocusedItem == null)
			{
				Mess.DoWarning("Musisz wybrać rachunek !");
				return;
			}
			//
			if (listView1.FocusedItem.SubItems[3].Text == "")
			{
				//
				glob.rachunek_akt = Convert.ToInt32(listView1.FocusedItem.SubItems[4].Text);
				glob.nr_stolika_akt = Convert.ToInt32(listView1.FocusedItem.SubItems[5].Text);
				glob.stolik_akt = Convert.ToInt32(listView1.FocusedItem.SubItems[6].Text);
				glob.probny = Convert.ToInt32(listView1.FocusedItem.SubItems[8].Text);
				//
				if (glob.probny == 0 || (glob.probny > 0 && Uprawnienia.dziel_po_druk_rach_prob == 1))
				{
					// Podzial works on the glob fields set just above.
					Podzial frmp = new Podzial();
					frmp.ShowDialog();
					frmp.Dispose();
					filtrow_rach();
				}
				else
				{
					Mess.DoWarning("Nie masz uprawnień do podziału po wydruku rachunku próbnego !");
				}
			}
			else
			{
				Mess.DoWarning("Tego rachunku nie można podzielić !");
			}
		}

		/// <summary>
		/// Enters merge mode for the focused bill when its mark is empty and the PROBNY permission
		/// allows it. The bill's id goes into glob.idrach1, and the next activated row becomes the
		/// target.
		/// </summary>
		private void menuItem9_Click(object sender, System.EventArgs e)
		{
			if (listView1.FocusedItem == null)
			{
				Mess.DoWarning("Musisz wybrać rachunek !");
				return;
			}
			if (listView1.FocusedItem.SubItems[3].Text == "")
			{
				glob.probny = Convert.ToInt32(listView1.FocusedItem.SubItems[8].Text);
				if (glob.probny == 0 || (glob.probny > 0 && Uprawnienia.lacz_po_druk_rach_prob == 1))
				{
					buttonNowy.Enabled = false;
					buttonKontynuuj.Enabled = false;
					buttonRozlicz.Enabled = false;
					// Removing the context menu and disabling the buttons keeps other actions from
					// starting while merge mode is active.
					listView1.ContextMenu = null;
					glob.idrach1 = Convert.ToInt32(listView1.FocusedItem.SubItems[4].Text);
					panelPolaczenie.Visible = true;
				}
				else
				{
					Mess.DoWarning("Nie masz uprawnień do łączenia po wydruku rachunku próbnego !");
				}
			}
			else
			{
				Mess.DoWarning("Tego rachunku nie można połączyć !");
			}
		}

		/// <summary>
		/// Cancels merge mode, restores the buttons and menu, and clears glob.idrach1.
		/// </summary>
		private void panelPolaczenie_Click(object sender, System.EventArgs e)
		{
			buttonNowy.Enabled = true;
			buttonKontynuuj.Enabled = true;
			buttonRozlicz.Enabled = true;
			listView1.ContextMenu = contextMenu1;
			glob.idrach1 = 0;
			panelPolaczenie.Visible = false;
		}

		private void listView1_ItemActivate(object sender, System.EventArgs e)
		{
			// Clicks act only in merge mode. The visible panel is tested too, because the warning
			// paths below leave glob.idrach1 set.
			if(glob.idrach1 > 0 && panelPolaczenie.Visible == true)
			{
				if (listView1.FocusedItem.SubItems[3].Text == "")
				{
					// The target must have an empty mark and differ from the first bill. Either
					// way, the UI is restored afterwards.
					glob.idrach2 = Convert.ToInt32(listView1.FocusedItem.SubItems[4].Text);
					if (glob.idrach1 != glob.idrach2)
					{
						// łączymy
						polacz_rachunki();
					}
					else
					{
						Mess.DoWarning("Tego rachunku nie można połączyć !");
					}
				}
				else
				{
					Mess.DoWarning("Tego rachunku nie można połączyć !");
				}
				buttonNowy.Enabled = true;
				buttonKontynuuj.Enabled = true;
				buttonRozlicz.Enabled = true;
				listView1.ContextMenu = contextMenu1;
				panelPolaczenie.Visible = false;
			}
		}

		/// <summary>
		/// Moves every item of glob.idrach1 onto glob.idrach2, renumbering them after the target's
		/// items, then sets both bills to WYS 4 with the higher print count. The first bill's items
		/// are expected to be numbered 1 to il_poz1.
		/// </summary>
		private void polacz_rachunki()
		{
			// ilość pozycji pierwszego rachunku
			int il_poz1 = Bills.WyznaczIloscPozycjiRach(glob.idrach1, false);
			// ilość pozycji drugiego rachunku
			int il_poz2 = Bills.WyznaczIloscPozycjiRach(glob.idrach2, false);
			// przelaczamy pozycje z pierwszego do drugiego
			string query;
			// przepinanie wszystkich pozycji (normalnych i korekcyjnych)
			for (int i = il_poz2 + 1; i < il_poz2 + il_poz1 + 1; i++)
			{
				// For example, with 3 source items and 5 target items, i runs 6 to 8, so source
				// item 1 becomes target item 6.
				query = "update POZRACH set ID_R = '" + glob.idrach2.ToString();
				query = query + "', NR_POZ = '" + i.ToString();
				query = query + "' where ((ID_R = " + glob.idrach1.ToString() + ") and (NR_POZ = " + (i - il_poz2).ToString() + "))";
				fun.mbdms(query);
				//
				query = "update POZRACH set ID_R = '" + glob.idrach2.ToString();
				query = query + "', NR_POZ_KOR = '" + i.ToString();
				query = query + "' where ((ID_R = " + glob.idrach1.ToString() + ") and (NR_POZ_KOR = " + (i - il_poz2).ToString() + "))";
				fun.mbdms(query);
			}
			// Both bills get the larger of their two print counts, so the merged result keeps the
			// stricter permission checks.
			glob.probny = Bills.LiczbaWydrukRachProb(glob.idrach1);
			if (Bills.LiczbaWydrukRachProb(glob.idrach2) > glob.probny)
			{
				glob.probny = Bills.LiczbaWydrukRachProb(glob.idrach2);
			}
			// aktualizacja pierwszego
			query = "update RACHUNKI";
			query = query + " set WART_BU = '" + Bills.WyznaczSumeRach(glob.idrach1).ToString().Replace(',', '.');
			// WYS 4 marks both bills "/", which blocks continuing and settling until
			// buttonWyslij_Click sends them.
			query = query + "', WYS = 4";
			query = query + ", PROBNY = " + glob.probny.ToString();
			query = query + " where ID_R = " + glob.idrach1.ToString();
			fun.mbdms(query);
			// aktualizacja drugiego
			query = "update RACHUNKI";
			query = query + " set WART_BU = '" + Bills.WyznaczSumeRach(glob.idrach2).ToString().Replace(',', '.');
			query = query + "', WYS = 4";
			query = query + ", PROBNY = " + glob.probny.ToString();
			query = query + " where ID_R = " + glob.idrach2.ToString();
			fun.mbdms(query);
			//
			glob.idrach1 = 0;
			// Both ids are cleared so the next activation does not act in merge mode.
			glob.idrach2 = 0;
			// filtrujemy ponownie rachunki
			filtrow_rach();
		}

		/// <summary>
		/// The context menu entry runs the same settlement path as buttonRozlicz.
		/// </summary>
		private void menuItem6_Click(object sender, System.EventArgs e)
		{
			buttonRozlicz_Click(sender, e);
		}
	}
}

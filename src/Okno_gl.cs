/*
 * Start window of the terminal. The constructor opens or creates the local database next to the
 * program and checks its version; when that check returns -1 the login, import and settings
 * buttons are disabled and configuration is not loaded. Login asks for a password in a Rabil pad,
 * looks it up in UZYTKOWNICY and then shows Rachunki modally. The settings panel covers the
 * buttons, and each of its controls writes straight through Konfiguracja or UstawieniaPolaczen
 * setters, with no separate save step.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Data.SqlServerCe;

namespace CyvoNo
{
    /// <summary>
    /// Okno główne: logowanie kelnera, import ustawień z serwera i ustawienia terminala.
    /// </summary>
    public class Okno_gl : Form
    {
        private Label labelNazwa;
        private Button buttonZaloguj;
        private Button buttonImport;
        private Button buttonUstawienia;
        private Button buttonKoniec;
        public Panel panel1;
        private Label label1;
        public ProgressBar progressBar1;
        private Panel panelUstawienia;
        private Label label2;
        private ComboBox comboBoxKarta;
        private CheckBox checkBoxWiFi;
        private CheckBox checkBoxPowrot;
        private CheckBox checkBoxSaleStoly;
        private Button buttonZamknijUst;

        public Okno_gl()
        {
            InitializeComponent();
            // baza lokalna leży obok programu; pierwsze uruchomienie ją tworzy
            Wersja.Inicjacja();
            Baza.MsPolacz(Path.Combine(Path.GetDirectoryName(typeof(Okno_gl).Assembly.Location), "CyvoNo.sdf"));
            if (Wersja.AktualizacjaBazy() == -1)
            {
                // z nieaktualną bazą terminala nie można pracować
                buttonZaloguj.Enabled = false;
                buttonImport.Enabled = false;
                buttonUstawienia.Enabled = false;
            }
            else
            {
                Konfiguracja.Load();
                UstawieniaPolaczen.Load();
            }
            // The title is built from Wersja in both branches, so it shows even when the database
            // version check failed.
            labelNazwa.Text = Wersja.NazwaProgramu() + " mobile " + Wersja.NrWersji();
        }

        private void InitializeComponent()
        {
            this.labelNazwa = new Label();
            this.buttonZaloguj = new Button();
            this.buttonImport = new Button();
            this.buttonUstawienia = new Button();
            this.buttonKoniec = new Button();
            this.panel1 = new Panel();
            this.label1 = new Label();
            this.progressBar1 = new ProgressBar();
            this.panelUstawienia = new Panel();
            this.label2 = new Label();
            this.comboBoxKarta = new ComboBox();
            this.checkBoxWiFi = new CheckBox();
            this.checkBoxPowrot = new CheckBox();
            this.checkBoxSaleStoly = new CheckBox();
            this.buttonZamknijUst = new Button();
            this.panel1.SuspendLayout();
            this.panelUstawienia.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelNazwa
            // 
            this.labelNazwa.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.labelNazwa.ForeColor = Color.White;
            this.labelNazwa.Location = new Point(0, 16);
            this.labelNazwa.Size = new Size(240, 24);
            this.labelNazwa.TextAlign = ContentAlignment.TopCenter;
            // 
            // buttonZaloguj
            // 
            this.buttonZaloguj.BackColor = Color.FromArgb(230, 165, 16);
            this.buttonZaloguj.Location = new Point(40, 60);
            this.buttonZaloguj.Size = new Size(160, 30);
            this.buttonZaloguj.Text = "Zaloguj";
            this.buttonZaloguj.Click += new EventHandler(this.buttonZaloguj_Click);
            // 
            // buttonImport
            // 
            this.buttonImport.BackColor = Color.FromArgb(230, 165, 16);
            this.buttonImport.Location = new Point(40, 100);
            this.buttonImport.Size = new Size(160, 30);
            this.buttonImport.Text = "Pobierz ustawienia";
            this.buttonImport.Click += new EventHandler(this.buttonImport_Click);
            // 
            // buttonUstawienia
            // 
            this.buttonUstawienia.BackColor = Color.FromArgb(230, 165, 16);
            this.buttonUstawienia.Location = new Point(40, 140);
            this.buttonUstawienia.Size = new Size(160, 30);
            this.buttonUstawienia.Text = "Ustawienia terminala";
            this.buttonUstawienia.Click += new EventHandler(this.buttonUstawienia_Click);
            // 
            // buttonKoniec
            // 
            this.buttonKoniec.BackColor = Color.FromArgb(230, 165, 16);
            this.buttonKoniec.Location = new Point(40, 180);
            this.buttonKoniec.Size = new Size(160, 30);
            this.buttonKoniec.Text = "Zakończ";
            this.buttonKoniec.Click += new EventHandler(this.buttonKoniec_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.Navy;
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.progressBar1);
            this.panel1.Location = new Point(20, 100);
            this.panel1.Size = new Size(200, 50);
            this.panel1.Visible = false;
            // 
            // label1
            // 
            this.label1.ForeColor = Color.White;
            this.label1.Location = new Point(2, 4);
            this.label1.Size = new Size(196, 16);
            this.label1.Text = "Trwa import ustawień...";
            this.label1.TextAlign = ContentAlignment.TopCenter;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new Point(10, 24);
            this.progressBar1.Size = new Size(180, 18);
            this.progressBar1.Visible = false;
            // 
            // panelUstawienia
            // 
            this.panelUstawienia.BackColor = Color.FromArgb(13, 91, 160);
            this.panelUstawienia.Controls.Add(this.label2);
            this.panelUstawienia.Controls.Add(this.comboBoxKarta);
            this.panelUstawienia.Controls.Add(this.checkBoxWiFi);
            this.panelUstawienia.Controls.Add(this.checkBoxPowrot);
            this.panelUstawienia.Controls.Add(this.checkBoxSaleStoly);
            this.panelUstawienia.Controls.Add(this.buttonZamknijUst);
            this.panelUstawienia.Location = new Point(0, 44);
            this.panelUstawienia.Size = new Size(240, 224);
            this.panelUstawienia.Visible = false;
            // 
            // label2
            // 
            this.label2.ForeColor = Color.White;
            this.label2.Location = new Point(8, 6);
            this.label2.Size = new Size(224, 16);
            this.label2.Text = "Karta WiFi";
            // 
            // comboBoxKarta
            // 
            this.comboBoxKarta.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxKarta.Location = new Point(8, 24);
            this.comboBoxKarta.Size = new Size(224, 22);
            this.comboBoxKarta.SelectedIndexChanged += new EventHandler(this.comboBoxKarta_SelectedIndexChanged);
            // 
            // checkBoxWiFi
            // 
            this.checkBoxWiFi.ForeColor = Color.White;
            this.checkBoxWiFi.Location = new Point(8, 56);
            this.checkBoxWiFi.Size = new Size(224, 20);
            this.checkBoxWiFi.Text = "WiFi zawsze włączone";
            this.checkBoxWiFi.Click += new EventHandler(this.checkBoxWiFi_Click);
            // 
            // checkBoxPowrot
            // 
            this.checkBoxPowrot.ForeColor = Color.White;
            this.checkBoxPowrot.Location = new Point(8, 82);
            this.checkBoxPowrot.Size = new Size(224, 20);
            this.checkBoxPowrot.Text = "Powrót do zamówienia po wyborze";
            this.checkBoxPowrot.Click += new EventHandler(this.checkBoxPowrot_Click);
            // 
            // checkBoxSaleStoly
            // 
            this.checkBoxSaleStoly.ForeColor = Color.White;
            this.checkBoxSaleStoly.Location = new Point(8, 108);
            this.checkBoxSaleStoly.Size = new Size(224, 20);
            this.checkBoxSaleStoly.Text = "Wybór stolika z sal";
            this.checkBoxSaleStoly.Click += new EventHandler(this.checkBoxSaleStoly_Click);
            // 
            // buttonZamknijUst
            // 
            this.buttonZamknijUst.BackColor = Color.FromArgb(230, 165, 16);
            this.buttonZamknijUst.Location = new Point(80, 190);
            this.buttonZamknijUst.Size = new Size(80, 24);
            this.buttonZamknijUst.Text = "Zamknij";
            this.buttonZamknijUst.Click += new EventHandler(this.buttonZamknijUst_Click);
            // 
            // Okno_gl
            // 
            this.BackColor = Color.FromArgb(13, 91, 160);
            this.ClientSize = new Size(240, 268);
            this.Controls.Add(this.panelUstawienia);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.labelNazwa);
            this.Controls.Add(this.buttonZaloguj);
            this.Controls.Add(this.buttonImport);
            this.Controls.Add(this.buttonUstawienia);
            this.Controls.Add(this.buttonKoniec);
            this.Name = "Okno_gl";
            this.Text = "SOGA mobile";
            this.panel1.ResumeLayout(false);
            this.panelUstawienia.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Loguje kelnera o podanym haśle (UZYTKOWNICY.PASS) i ładuje jego uprawnienia.
        /// </summary>
        public bool Logowanie(string haslo)
        {
            SqlCeCommand zapytanie = glob.bazams.CreateCommand();
            // The password is matched by exact equality; if several users share a PASS, the first
            // row the reader returns is taken.
            zapytanie.CommandText = "select ID_UZ from UZYTKOWNICY where PASS = @pass";
            zapytanie.Parameters.Add("@pass", haslo);
            SqlCeDataReader rekord = zapytanie.ExecuteReader();
            bool ok = rekord.Read();
            if (ok)
            {
                Sesja.SetIdUz(rekord.GetInt32(0));
                Uprawnienia.Load();
            }
            else
            {
                Mess.DoWarning("Nieprawidłowe hasło !");
            }
            rekord.Dispose();
            zapytanie.Dispose();
            return ok;
        }

        private void buttonZaloguj_Click(object sender, EventArgs e)
        {
            // Login is refused until Wersja.CzyDaneAktualne reports true.
            if (!Wersja.CzyDaneAktualne())
            {
                Mess.DoWarning("Najpierw pobierz ustawienia z serwera !");
                return;
            }
            Rabil frm = new Rabil();
            // The numeric pad is reused for the password: comma disabled and input masked.
            frm.label1.Text = "Podaj hasło";
            frm.button_przecinek.Enabled = false;
            frm.textBox1.PasswordChar = '*';
            // Logowanie runs only after OK, so cancelling the pad shows no warning; a wrong
            // password shows one and returns to this window.
            if (frm.ShowDialog() == DialogResult.OK && Logowanie(frm.textBox1.Text))
            {
                Rachunki rach = new Rachunki();
                rach.ShowDialog();
                rach.Dispose();
            }
            frm.Dispose();
        }

        private void buttonImport_Click(object sender, EventArgs e)
        {
            Import.Start(this);
        }

        private void buttonUstawienia_Click(object sender, EventArgs e)
        {
            comboBoxKarta.Items.Clear();
            // The adapter list is rebuilt each time the panel opens.
            foreach (OpenNETCF.Net.Adapter karta in OpenNETCF.Net.Networking.GetAdapters())
            {
                comboBoxKarta.Items.Add(karta.Name);
            }
            // Clear leaves no selection, so finding the saved name here raises
            // SelectedIndexChanged, which writes the same name back through SetKartaWiFi.
            comboBoxKarta.SelectedItem = UstawieniaPolaczen.GetKartaWiFi();
            checkBoxWiFi.Checked = Konfiguracja.CzyWiFiZawszeOn();
            checkBoxPowrot.Checked = Konfiguracja.CzyPowrotDoZamow();
            checkBoxSaleStoly.Checked = Konfiguracja.CzySaleStoly();
            panelUstawienia.Visible = true;
        }

        private void comboBoxKarta_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxKarta.SelectedItem != null)
            {
                UstawieniaPolaczen.SetKartaWiFi((string)comboBoxKarta.SelectedItem);
            }
        }

        /// <summary>
        /// Click, unlike CheckedChanged, is not raised when buttonUstawienia_Click sets Checked, so
        /// only user taps write the setting, and by then Checked already holds the new state.
        /// </summary>
        private void checkBoxWiFi_Click(object sender, EventArgs e)
        {
            Konfiguracja.SetZawszeWiFi(checkBoxWiFi.Checked);
        }

        private void checkBoxPowrot_Click(object sender, EventArgs e)
        {
            Konfiguracja.SetPowrotDoZamow(checkBoxPowrot.Checked);
        }

        private void checkBoxSaleStoly_Click(object sender, EventArgs e)
        {
            Konfiguracja.SetSaleStoly(checkBoxSaleStoly.Checked);
        }

        private void buttonZamknijUst_Click(object sender, EventArgs e)
        {
            // Settings were already written as they changed, so hiding the panel is all that
            // closing needs.
            panelUstawienia.Visible = false;
        }

        private void buttonKoniec_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}

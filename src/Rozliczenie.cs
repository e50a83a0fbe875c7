/*
 * Settlement dialog: the constructor adds one button per FORMY row, skipping forms marked HOTEL
 * unless Konfiguracja.CzyPrHotel is true, laid out in two columns. A tap checks the user's
 * permission for that payment form and, for a bill summing to zero, the zero-bill permission, then
 * calls fun.rozliczenia and closes with OK only if it returns true. label1 and label3 are public
 * and get no text here.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CyvoNo
{
    /// <summary>
    /// Rozliczenie rachunku glob.rachunek_akt: przycisk dla każdej formy płatności (FORMY).
    /// </summary>
    public class Rozliczenie : Form
    {
        public Label label1;
        private Label label2;
        public Label label3;
        private Button buttonAnuluj;

        public Rozliczenie()
        {
            InitializeComponent();
            // formy hotelowe tylko przy pracy z hotelem
            fun.q1ms("select ID_FO, NAZWA_FO, HOTEL from FORMY order by ID_FO");
            // i counts only the buttons added, so skipped hotel forms leave no gaps; the fourth
            // button (i 3) goes to column 1, row 1, at (125, 110).
            int i = 0;
            while (glob.rekordyms1.Read())
            {
                if (glob.rekordyms1.GetInt32(2) == 1 && !Konfiguracja.CzyPrHotel())
                {
                    continue;
                }
                Button forma = new Button();
                forma.BackColor = Color.FromArgb(230, 165, 16);
                forma.Location = new Point(10 + 115 * (i % 2), 80 + 30 * (i / 2));
                forma.Size = new Size(105, 24);
                forma.Text = glob.rekordyms1.GetString(1);
                // The Tag keeps ID_FO, which the click handler uses to choose the permission to
                // check.
                forma.Tag = glob.rekordyms1.GetInt32(0);
                forma.Click += new EventHandler(this.buttonForma_Click);
                Controls.Add(forma);
                i++;
            }
            glob.rekordyms1.Close();
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.buttonAnuluj = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.label1.ForeColor = Color.White;
            this.label1.Location = new Point(0, 8);
            this.label1.Size = new Size(240, 16);
            this.label1.TextAlign = ContentAlignment.TopCenter;
            // 
            // label2
            // 
            this.label2.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.label2.ForeColor = Color.White;
            this.label2.Location = new Point(10, 40);
            this.label2.Size = new Size(100, 21);
            this.label2.Text = "Suma:";
            // 
            // label3
            // 
            this.label3.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.label3.ForeColor = Color.White;
            this.label3.Location = new Point(110, 40);
            this.label3.Size = new Size(120, 21);
            this.label3.TextAlign = ContentAlignment.TopRight;
            // 
            // buttonAnuluj
            // 
            this.buttonAnuluj.BackColor = Color.FromArgb(230, 165, 16);
            this.buttonAnuluj.Location = new Point(161, 238);
            this.buttonAnuluj.Size = new Size(64, 21);
            this.buttonAnuluj.Text = "Anuluj";
            this.buttonAnuluj.Click += new EventHandler(this.buttonAnuluj_Click);
            // 
            // Rozliczenie
            // 
            this.BackColor = Color.FromArgb(13, 91, 160);
            this.ClientSize = new Size(240, 268);
            this.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.buttonAnuluj);
            this.Name = "Rozliczenie";
            this.Text = "SOGA mobile";
            this.ResumeLayout(false);
        }

        private void buttonForma_Click(object sender, EventArgs e)
        {
            int forma = (int)((Button)sender).Tag;
            int upr;
            // Ids 1, 2, 3, 49 and 99 use fixed permission fields; every other id is asked of
            // Uprawnienia.GetForPayform.
            switch (forma)
            {
                case 1: upr = Uprawnienia.pl_gotowka; break;
                case 2: upr = Uprawnienia.pl_przelew; break;
                case 3: upr = Uprawnienia.pl_karta; break;
                case 49: upr = Uprawnienia.pl_hotel; break;
                case 99: upr = Uprawnienia.pl_koszt_firmy; break;
                default: upr = Uprawnienia.GetForPayform(forma); break;
            }
            // Only the value 1 counts as permitted.
            if (upr != 1)
            {
                Mess.DoWarning("Nie masz uprawnień do tej formy płatności !");
            }
            else if (Bills.WyznaczSumeRach(glob.rachunek_akt) == 0 && Uprawnienia.rozlicz_zerow_rach != 1)
            {
                Mess.DoWarning("Nie masz uprawnień do rozliczenia rachunku zerowego !");
            }
            else if (fun.rozliczenia(forma))
            {
                // When fun.rozliczenia returns false the dialog stays open so another payment form
                // can be chosen.
                DialogResult = DialogResult.OK;
            }
        }

        private void buttonAnuluj_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
    }
}

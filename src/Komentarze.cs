/*
 * Lists every KOMENTARZE text alphabetically and, on a tap, stores the chosen text as a comment
 * row of the current bill position in POZRACH, then closes with OK; Anuluj closes with Cancel.
 * glob.rachunek_akt and glob.nr_poz_akt are read at the moment of the tap.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlServerCe;

namespace CyvoNo
{
    /// <summary>
    /// Lista komentarzy (KOMENTARZE); wybrany dopisuje się jako uwaga do pozycji glob.nr_poz_akt
    /// rachunku glob.rachunek_akt.
    /// </summary>
    public class Komentarze : Form
    {
        private ListBox listBox1;
        private Button buttonAnuluj;

        public Komentarze()
        {
            InitializeComponent();
            fun.q1ms("select KOMENTARZ from KOMENTARZE order by KOMENTARZ");
            while (glob.rekordyms1.Read())
            {
                listBox1.Items.Add(glob.rekordyms1.GetString(0));
            }
            glob.rekordyms1.Close();
        }

        private void InitializeComponent()
        {
            this.listBox1 = new ListBox();
            this.buttonAnuluj = new Button();
            this.SuspendLayout();
            // 
            // listBox1
            // 
            this.listBox1.Location = new Point(3, 6);
            this.listBox1.Size = new Size(234, 222);
            this.listBox1.Click += new EventHandler(this.listBox1_Click);
            // 
            // buttonAnuluj
            // 
            this.buttonAnuluj.BackColor = Color.FromArgb(230, 165, 16);
            this.buttonAnuluj.Location = new Point(161, 238);
            this.buttonAnuluj.Size = new Size(64, 21);
            this.buttonAnuluj.Text = "Anuluj";
            this.buttonAnuluj.Click += new EventHandler(this.buttonAnuluj_Click);
            // 
            // Komentarze
            // 
            this.BackColor = Color.FromArgb(13, 91, 160);
            this.ClientSize = new Size(240, 268);
            this.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.buttonAnuluj);
            this.Name = "Komentarze";
            this.Text = "SOGA mobile";
            this.ResumeLayout(false);
        }

        private void listBox1_Click(object sender, EventArgs e)
        {
            // A tap that selects nothing leaves SelectedItem null, so no row is written and the
            // form stays open.
            if (listBox1.SelectedItem == null)
            {
                return;
            }
            SqlCeCommand polecenie = glob.bazams.CreateCommand();
            polecenie.CommandText = "insert into POZRACH (ID_R, NR_POZ, NR_POZ_KOR, ID_TW, ILOSC, WART_JN, KOD_VAT, WART_JB, VAT_P, UPUST_P, WART_NU, WART_BU, WART_VU, UWAGI_POZ, UPUST_KW, ZN_WAGA, ZN_CENA, PRIORYTET, ILOSC_POP, WART_JB_POP)";
            // The comment row uses the current position number for both NR_POZ and NR_POZ_KOR,
            // with zero product, quantity and amounts, so it carries only UWAGI_POZ.
            polecenie.CommandText += " values (@id_r, @nr_poz, @nr_poz, 0, 0, 0, '', 0, 0, 0, 0, 0, 0, @uwagi_poz, 0, 0, 0, 0, 0, 0)";
            polecenie.Parameters.Add("@id_r", glob.rachunek_akt);
            polecenie.Parameters.Add("@nr_poz", glob.nr_poz_akt);
            polecenie.Parameters.Add("@uwagi_poz", (string)listBox1.SelectedItem);
            polecenie.ExecuteNonQuery();
            polecenie.Dispose();
            DialogResult = DialogResult.OK;
        }

        private void buttonAnuluj_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
    }
}

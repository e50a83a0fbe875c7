/*
 * Lets the user pick a product group, lists that group's products from the local database, and
 * turns a tap on a product into a new line of the current bill (glob.rachunek_akt). The
 * constructor fills the combo and the parallel id_grup list from GRUPY, then selects the first
 * group, which fires the handler that loads TOWARY for it. DodajPozycje reads the product's VAT,
 * flags and price columns, feeds quantity, discount and price through Klasy's setters and
 * Oblicz_Brutto, and writes a POZRACH row from Klasy's computed getters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlServerCe;

namespace CyvoNo
{
    /// <summary>
    /// Wybór artykułu: grupy (GRUPY) i ich towary (TOWARY). Wybrany towar dopisuje się jako nowa
    /// pozycja rachunku glob.rachunek_akt w cenie aktualnego poziomu cen.
    /// </summary>
    public class Ekrany : Form
    {
        private ComboBox comboBoxGrupy;
        private ListView listView1;
        private ColumnHeader columnHeader1;
        private Button buttonZamknij;
        // identyfikatory grup w kolejności listy
        private List<int> id_grup = new List<int>();

        public Ekrany()
        {
            InitializeComponent();
            fun.q1ms("select ID_GR, NAZWA_GR from GRUPY order by NAZWA_GR");
            while (glob.rekordyms1.Read())
            {
                // Combo items and id_grup are appended together in the same order, so a combo
                // index is also an index into id_grup; adding to one without the other breaks the
                // lookup when a group is selected.
                id_grup.Add(glob.rekordyms1.GetInt32(0));
                comboBoxGrupy.Items.Add(glob.rekordyms1.GetString(1));
            }
            glob.rekordyms1.Close();
            // With an empty GRUPY nothing is selected and the product list stays empty; otherwise
            // setting index 0 raises SelectedIndexChanged, which loads the first group's products.
            if (comboBoxGrupy.Items.Count > 0)
            {
                comboBoxGrupy.SelectedIndex = 0;
            }
        }

        private void InitializeComponent()
        {
            this.comboBoxGrupy = new ComboBox();
            this.listView1 = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.buttonZamknij = new Button();
            this.SuspendLayout();
            // 
            // comboBoxGrupy
            // 
            this.comboBoxGrupy.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxGrupy.Location = new Point(3, 6);
            this.comboBoxGrupy.Size = new Size(234, 22);
            this.comboBoxGrupy.SelectedIndexChanged += new EventHandler(this.comboBoxGrupy_SelectedIndexChanged);
            // 
            // listView1
            // 
            this.listView1.Activation = ItemActivation.OneClick;
            this.listView1.Columns.Add(this.columnHeader1);
            this.listView1.FullRowSelect = true;
            this.listView1.HeaderStyle = ColumnHeaderStyle.None;
            this.listView1.Location = new Point(3, 34);
            this.listView1.Size = new Size(234, 196);
            this.listView1.View = View.Details;
            this.listView1.ItemActivate += new EventHandler(this.listView1_ItemActivate);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Artykuł";
            this.columnHeader1.Width = 210;
            // 
            // buttonZamknij
            // 
            this.buttonZamknij.BackColor = Color.FromArgb(230, 165, 16);
            this.buttonZamknij.Location = new Point(161, 238);
            this.buttonZamknij.Size = new Size(70, 21);
            this.buttonZamknij.Text = "Zamknij";
            this.buttonZamknij.Click += new EventHandler(this.buttonZamknij_Click);
            // 
            // Ekrany
            // 
            this.BackColor = Color.FromArgb(13, 91, 160);
            this.ClientSize = new Size(240, 268);
            this.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            this.Controls.Add(this.comboBoxGrupy);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.buttonZamknij);
            this.Name = "Ekrany";
            this.Text = "SOGA mobile";
            this.ResumeLayout(false);
        }

        private void comboBoxGrupy_SelectedIndexChanged(object sender, EventArgs e)
        {
            listView1.Items.Clear();
            SqlCeCommand zapytanie = glob.bazams.CreateCommand();
            zapytanie.CommandText = "select ID_TW, KOD_TW from TOWARY where ID_GR = @id_gr order by KOD_TW";
            zapytanie.Parameters.Add("@id_gr", id_grup[comboBoxGrupy.SelectedIndex]);
            SqlCeDataReader rekord = zapytanie.ExecuteReader();
            while (rekord.Read())
            {
                ListViewItem towar = new ListViewItem(rekord.GetString(1));
                // The Tag keeps ID_TW so activation can pass the product id to DodajPozycje
                // without another query.
                towar.Tag = rekord.GetInt32(0);
                listView1.Items.Add(towar);
            }
            rekord.Dispose();
            zapytanie.Dispose();
        }

        private void listView1_ItemActivate(object sender, EventArgs e)
        {
            // With OneClick activation the focused item is the one just tapped; the form closes
            // only when returning to the order is configured, otherwise it stays open for more
            // products.
            DodajPozycje((int)listView1.FocusedItem.Tag);
            if (Konfiguracja.CzyPowrotDoZamow())
            {
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Dopisuje towar jako nową pozycję rachunku glob.rachunek_akt (ilość 1).
        /// </summary>
        private static void DodajPozycje(int id_tw)
        {
            SqlCeCommand zapytanie = glob.bazams.CreateCommand();
            zapytanie.CommandText = "select KOD_VAT, VAT_P, PRIORYTET, ZN_WAGA, ZN_CENA, CENA_SP_B_1, CENA_SP_B_2, CENA_SP_B_3, CENA_SP_B_4, CENA_SP_B_5 from TOWARY where ID_TW = @id_tw";
            zapytanie.Parameters.Add("@id_tw", id_tw);
            SqlCeDataReader towar = zapytanie.ExecuteReader();
            towar.Read();
            // cena brutto z poziomu cen obowiązującego teraz (happy hours)
            decimal cena = towar.GetDecimal(4 + Operacje.AktualnyPoziomCenDlaArtykulow());
            // The setters must run before Oblicz_Brutto, and the net, gross, VAT and discount
            // values it computes are read back through the Klasy getters in the insert below.
            Klasy.SetVat_P(towar.GetDecimal(1));
            Klasy.SetUpust(0);
            Klasy.SetIlosc(1);
            Klasy.SetWart_JB(cena);
            Klasy.Oblicz_Brutto();

            SqlCeCommand polecenie = glob.bazams.CreateCommand();
            polecenie.CommandText = "insert into POZRACH (ID_R, NR_POZ, NR_POZ_KOR, ID_TW, ILOSC, WART_JN, KOD_VAT, WART_JB, VAT_P, UPUST_P, WART_NU, WART_BU, WART_VU, UWAGI_POZ, UPUST_KW, ZN_WAGA, ZN_CENA, PRIORYTET, ILOSC_POP, WART_JB_POP)";
            polecenie.CommandText += " values (@id_r, @nr_poz, 0, @id_tw, 1, @wart_jn, @kod_vat, @wart_jb, @vat_p, 0, @wart_nu, @wart_bu, @wart_vu, '', @upust_kw, @zn_waga, @zn_cena, @priorytet, 0, 0)";
            polecenie.Parameters.Add("@id_r", glob.rachunek_akt);
            // The new position number is the bill's current position count plus one, e.g. 3
            // existing positions give NR_POZ 4.
            polecenie.Parameters.Add("@nr_poz", Bills.WyznaczIloscPozycjiRach(glob.rachunek_akt, false) + 1);
            polecenie.Parameters.Add("@id_tw", id_tw);
            polecenie.Parameters.Add("@wart_jn", Klasy.GetWart_JN());
            polecenie.Parameters.Add("@kod_vat", towar.GetString(0));
            polecenie.Parameters.Add("@wart_jb", cena);
            polecenie.Parameters.Add("@vat_p", towar.GetDecimal(1));
            polecenie.Parameters.Add("@wart_nu", Klasy.GetWart_NU());
            polecenie.Parameters.Add("@wart_bu", Klasy.GetWart_BU());
            polecenie.Parameters.Add("@wart_vu", Klasy.GetWart_VU());
            polecenie.Parameters.Add("@upust_kw", Klasy.GetUpust_KW());
            // towar ważony i towar z ceną dnia czekają (2) na wagę lub cenę
            polecenie.Parameters.Add("@zn_waga", towar.GetInt32(3) == 1 ? 2 : 0);
            polecenie.Parameters.Add("@zn_cena", towar.GetInt32(4) == 1 ? 2 : 0);
            polecenie.Parameters.Add("@priorytet", towar.GetInt32(2));
            polecenie.ExecuteNonQuery();
            polecenie.Dispose();
            // The product reader is disposed only after the insert, because several parameters
            // above still read from it.
            towar.Dispose();
            zapytanie.Dispose();
        }

        private void buttonZamknij_Click(object sender, EventArgs e)
        {
            // Closing also reports OK, so the caller gets OK whether or not a product was added.
            DialogResult = DialogResult.OK;
        }
    }
}

/*
 * Shows the halls from SALE in a drop-down and the tables of the chosen hall from STOLY in a list,
 * for a caller that shows this form as a modal dialog. The constructor fills the halls and selects
 * the first one, which raises the selection handler that loads that hall's tables. One tap on a
 * table stores its number and closes the dialog with OK, and the caller then reads it through
 * GetActiveTableNo. Anuluj closes it with Cancel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlServerCe;

namespace CyvoNo
{
    /// <summary>
    /// Wybór stolika: sale (SALE) i stoliki wybranej sali (STOLY). Wybór stolika zamyka okno z OK.
    /// </summary>
    public class Sale_stoly : Form
    {
        private Label label1;
        private ComboBox comboBoxSale;
        private ListView listView1;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private Button buttonAnuluj;
        // identyfikatory sal w kolejności listy
        private List<int> id_sal = new List<int>();
        /// <summary>
        /// Holds the NR_ST parsed from the activated row and stays 0 until a row is activated.
        /// </summary>
        private int nr_st_akt;

        public Sale_stoly()
        {
            InitializeComponent();
            fun.q1ms("select ID_SA, NAZWA_SA from SALE order by NR_SA");
            while (glob.rekordyms1.Read())
            {
                // The ID and the name are added in the same loop, so combo item i belongs to
                // id_sal[i], and the selection handler relies on this.
                id_sal.Add(glob.rekordyms1.GetInt32(0));
                comboBoxSale.Items.Add(glob.rekordyms1.GetString(1));
            }
            glob.rekordyms1.Close();
            if (comboBoxSale.Items.Count > 0)
            {
                // Setting the index raises SelectedIndexChanged, which fills the list for the
                // first hall. With no halls this is skipped and the list stays empty.
                comboBoxSale.SelectedIndex = 0;
            }
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.comboBoxSale = new ComboBox();
            this.listView1 = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.buttonAnuluj = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.label1.ForeColor = Color.White;
            this.label1.Location = new Point(0, 6);
            this.label1.Size = new Size(240, 16);
            this.label1.Text = "Wybierz stolik";
            this.label1.TextAlign = ContentAlignment.TopCenter;
            // 
            // comboBoxSale
            // 
            this.comboBoxSale.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxSale.Location = new Point(3, 26);
            this.comboBoxSale.Size = new Size(234, 22);
            this.comboBoxSale.SelectedIndexChanged += new EventHandler(this.comboBoxSale_SelectedIndexChanged);
            // 
            // listView1
            // 
            this.listView1.Activation = ItemActivation.OneClick;
            this.listView1.Columns.Add(this.columnHeader1);
            this.listView1.Columns.Add(this.columnHeader2);
            this.listView1.FullRowSelect = true;
            this.listView1.HeaderStyle = ColumnHeaderStyle.None;
            this.listView1.Location = new Point(3, 54);
            this.listView1.Size = new Size(234, 176);
            this.listView1.View = View.Details;
            this.listView1.ItemActivate += new EventHandler(this.listView1_ItemActivate);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Nr";
            this.columnHeader1.Width = 50;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Nazwa";
            this.columnHeader2.Width = 160;
            // 
            // buttonAnuluj
            // 
            this.buttonAnuluj.BackColor = Color.FromArgb(230, 165, 16);
            this.buttonAnuluj.Location = new Point(161, 238);
            this.buttonAnuluj.Size = new Size(64, 21);
            this.buttonAnuluj.Text = "Anuluj";
            this.buttonAnuluj.Click += new EventHandler(this.buttonAnuluj_Click);
            // 
            // Sale_stoly
            // 
            this.BackColor = Color.FromArgb(13, 91, 160);
            this.ClientSize = new Size(240, 268);
            this.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboBoxSale);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.buttonAnuluj);
            this.Name = "Sale_stoly";
            this.Text = "SOGA mobile";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Zwraca NR_ST wybranego stolika.
        /// </summary>
        public int GetActiveTableNo()
        {
            return nr_st_akt;
        }

        private void comboBoxSale_SelectedIndexChanged(object sender, EventArgs e)
        {
            listView1.Items.Clear();
            SqlCeCommand zapytanie = glob.bazams.CreateCommand();
            zapytanie.CommandText = "select NR_ST, NAZWA_ST from STOLY where ID_SA = @id_sa order by NR_ST";
            zapytanie.Parameters.Add("@id_sa", id_sal[comboBoxSale.SelectedIndex]);
            SqlCeDataReader rekord = zapytanie.ExecuteReader();
            while (rekord.Read())
            {
                // The first column holds NR_ST as text, and the activation handler parses it back.
                listView1.Items.Add(new ListViewItem(new string[] { rekord.GetInt32(0).ToString(), rekord.GetString(1) }));
            }
            rekord.Dispose();
            zapytanie.Dispose();
        }

        private void listView1_ItemActivate(object sender, EventArgs e)
        {
            // For example, a focused row whose Nr column reads "12" gives 12.
            nr_st_akt = Convert.ToInt32(listView1.FocusedItem.Text);
            DialogResult = DialogResult.OK;
        }

        private void buttonAnuluj_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
    }
}

/*
 * Numeric keypad dialog whose label, text box and comma key are public so callers can set the
 * prompt, mask input or disable the comma before showing it. Digit and comma keys insert their
 * caption at the caret, replacing any selection; the back key removes the last character; OK and
 * Anuluj set DialogResult, and OK is also the AcceptButton.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CyvoNo
{
    /// <summary>
    /// Klawiatura numeryczna: cyfry, przecinek, cofanie, OK (DialogResult.OK) i Anuluj.
    /// </summary>
    public class Rabil : Form
    {
        public Label label1;
        public TextBox textBox1;
        public Button button_przecinek;
        private Button button_cofnij;
        private Button buttonOK;
        private Button buttonAnuluj;

        public Rabil()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.textBox1 = new TextBox();
            this.button_przecinek = new Button();
            this.button_cofnij = new Button();
            this.buttonOK = new Button();
            this.buttonAnuluj = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.label1.ForeColor = Color.White;
            this.label1.Location = new Point(0, 8);
            this.label1.Size = new Size(240, 18);
            this.label1.TextAlign = ContentAlignment.TopCenter;
            // 
            // textBox1
            // 
            this.textBox1.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.textBox1.Location = new Point(30, 30);
            this.textBox1.Size = new Size(180, 26);
            this.textBox1.TextAlign = HorizontalAlignment.Right;
            // 
            // cyfry 1-9 w trzech rzędach, pod nimi przecinek, 0 i cofanie
            // 
            for (int i = 1; i <= 9; i++)
            {
                this.Controls.Add(Klawisz(i.ToString(), 30 + 60 * ((i - 1) % 3), 64 + 40 * ((i - 1) / 3), new EventHandler(this.button_cyfra_Click)));
            }
            this.Controls.Add(Klawisz("0", 90, 184, new EventHandler(this.button_cyfra_Click)));
            this.button_przecinek = Klawisz(",", 30, 184, new EventHandler(this.button_cyfra_Click));
            this.button_cofnij = Klawisz("<", 150, 184, new EventHandler(this.button_cofnij_Click));
            this.buttonOK = Klawisz("OK", 30, 230, new EventHandler(this.buttonOK_Click));
            this.buttonAnuluj = Klawisz("Anuluj", 130, 230, new EventHandler(this.buttonAnuluj_Click));
            this.buttonOK.Size = new Size(80, 24);
            this.buttonAnuluj.Size = new Size(80, 24);
            // napisy Tahomą 12 nie mieszczą się w przyciskach wysokości 24 i Mono ich nie rysuje
            this.buttonOK.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            this.buttonAnuluj.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            // 
            // Rabil
            // 
            this.AcceptButton = this.buttonOK;
            this.BackColor = Color.FromArgb(13, 91, 160);
            this.ClientSize = new Size(240, 268);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.button_przecinek);
            this.Controls.Add(this.button_cofnij);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonAnuluj);
            this.Name = "Rabil";
            this.Text = "SOGA mobile";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Builds a 56 by 36 key with its caption and handler; digit i is placed at x 30 + 60 * ((i
        /// - 1) % 3), y 64 + 40 * ((i - 1) / 3), so 5 lands at (90, 104).
        /// </summary>
        private static Button Klawisz(string tekst, int x, int y, EventHandler klik)
        {
            Button klawisz = new Button();
            klawisz.BackColor = Color.FromArgb(230, 165, 16);
            klawisz.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            klawisz.Location = new Point(x, y);
            klawisz.Size = new Size(56, 36);
            klawisz.Text = tekst;
            klawisz.Click += klik;
            return klawisz;
        }

        private void button_cyfra_Click(object sender, EventArgs e)
        {
            // Zaznaczony tekst (np. podpowiedź) zastępuje się wpisywaną cyfrą
            textBox1.SelectedText = ((Button)sender).Text;
        }

        private void button_cofnij_Click(object sender, EventArgs e)
        {
            if (textBox1.Text.Length > 0)
            {
                // This drops the last character of the text wherever the caret is, unlike digit
                // entry, which works at the caret.
                textBox1.Text = textBox1.Text.Substring(0, textBox1.Text.Length - 1);
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void buttonAnuluj_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
    }
}

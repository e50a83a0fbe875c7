/*
 * Shows modal boxes with a single OK button: DoWarning with the exclamation icon under Uwaga,
 * DoInformation with the asterisk icon under Informacja.
 */
using System;
using System.Windows.Forms;

namespace CyvoNo
{
    /// <summary>
    /// Komunikaty dla użytkownika.
    /// </summary>
    public class Mess
    {
        public static void DoWarning(string tekst)
        {
            MessageBox.Show(tekst, "Uwaga", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
        }

        public static void DoInformation(string tekst)
        {
            MessageBox.Show(tekst, "Informacja", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
        }
    }
}

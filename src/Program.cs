/*
 * Runs the main window Okno_gl in the Windows Forms message loop.
 */
using System;
using System.Windows.Forms;

namespace CyvoNo
{
    static class Program
    {
        [MTAThread]
        static void Main()
        {
            Application.Run(new Okno_gl());
        }
    }
}

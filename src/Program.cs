/*
 * Starts the Windows Forms application on an STA thread, with visual styles on and GDI text
 * rendering as the default, and runs Form1 until it closes.
 */
using System;
using System.Windows.Forms;

namespace ValdeZo
{
    static class Program
    {
        /// <summary>
        /// Point d'entrée principal de l'application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}

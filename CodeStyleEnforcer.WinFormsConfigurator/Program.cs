/*
 * Starts the configurator by setting up WinForms rendering and the logger, then running the main
 * form's message loop until it closes.
 */
using System;
using System.Windows.Forms;


namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault( false );

            // The logger is set up before MainForm is created, because the form's constructor
            // already loads the settings and rule files.
            Logger.Initialize();
            Application.Run( new MainForm() );
        }
    }
}

/*
 * Starts the application: enables visual styles and GDI text rendering, then runs Form_Main's
 * message loop until it closes.
 */
using System;

using System.Windows.Forms;


namespace D_Meter
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form_Main());
	    }
    }
}

using System;
using System.Windows.Forms;

namespace SelvoZa
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            // SetCompatibleTextRenderingDefault must run before any window exists, so both calls
            // precede creating FormMain.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            var formMain = new FormMain();
            // FormMain closes itself when the configuration can't be loaded
            if (!formMain.IsDisposed)
            {
                Application.Run(formMain);
            }
        }
    }
}

using System;
using System.Windows.Forms;

namespace RenbeRix
{
    public static class Program
    {
        /// <summary>
        /// The program's start: runs the main window.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Kernel_Email_Converter());
        }
    }
}

using System;
using System.Windows.Forms;
using PrireMex;

namespace PrireMexPal
{
    static class Program
    {
        /// <summary>
        /// The main entry: records the install, then runs the main window. A .cop file named on
        /// the command line is loaded by the window itself.
        /// </summary>
        [STAThread]
        static void Main()
        {
            RegisterCheck.Install();
            Application.Run(new frmMain());
        }
    }
}

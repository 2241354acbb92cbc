using System;
using System.Windows.Forms;

namespace Gidget
{
    internal static class Program
    {
        /// <summary>
        /// The form reads the configuration file named on the command line itself.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new GidgetForm());
        }
    }
}

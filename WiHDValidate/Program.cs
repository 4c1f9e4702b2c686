using System;
using System.Windows.Forms;
using UtilLib;

namespace WiHDValidate
{
    static class Program
    {
        /// <summary>
        /// The command line goes to Util.mCommandFromShell, where the form looks for -A (start the
        /// test by itself); Util.Constructor sets the log, temp and report folders the form writes
        /// to before the form opens.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Util.mCommandFromShell = string.Join(" ", args);
            Util.Constructor();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}

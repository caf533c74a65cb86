using System;
using System.Windows.Forms;

namespace HIDSP15
{
    static class Program
    {
        /// <summary>
        /// Starts the settings window. The argument -engineer opens it with the engineering page.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            MainForm form = new MainForm();
            form.displayuiflag = Array.IndexOf(args, "-engineer") >= 0;
            Application.Run(form);
            // The reader thread waits on the device while it is plugged in: the process ends here.
            Environment.Exit(0);
        }
    }
}

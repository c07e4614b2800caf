namespace Protocol_Builder
{
    using System;
    using System.Threading;
    using System.Windows.Forms;

    internal static class Program
    {
        /// <summary>
        /// Runs the main window; an unhandled exception on the UI thread goes to the crash dialog.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            Application.Run(new MainForm());
        }

        /// <summary>
        /// Shows the error's text in SendErrorForm, then closes the program as the dialog says.
        /// </summary>
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            using (SendErrorForm errorForm = new SendErrorForm(e.Exception.ToString()))
            {
                errorForm.ShowDialog();
            }
            Application.Exit();
        }
    }
}

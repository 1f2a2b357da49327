// Example program for garlevanErrRep: errors on the UI thread go to ErrorReporter's dialog.
// Usage: mono ErrorReportExample.exe <report address>, e.g. http://127.0.0.1:8090/errep
using System;
using System.Windows.Forms;
using garlevan.ErrRep;

namespace ErrorReportExample
{
    public class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            ErrorReporter rep = new ErrorReporter(args.Length > 0 ? args[0] : "http://127.0.0.1:8090/errep", "ErrorReportExample");
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(rep.ThreadExceptionHandler);

            Form frm = new Form();
            frm.Text = "Error report example";
            Button cmd = new Button();
            cmd.Text = "Cause an error";
            cmd.AutoSize = true;
            cmd.Click += delegate { throw new InvalidOperationException("Something went wrong: a=1 & b=2"); };
            frm.Controls.Add(cmd);
            Application.Run(frm);
        }
    }
}

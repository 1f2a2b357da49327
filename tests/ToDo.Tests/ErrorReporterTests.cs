/*
 * Drives ErrorReporter's dialog with callbacks registered through Ui.Every before Report is
 * called, since the tests rely on Report returning only once the dialog has gone; the assertion
 * straight after the second Report needs that. The first test fills the dialog, sends, and checks
 * that the listener got a form body whose five fields decode back to exactly what was typed or
 * supplied. The second checks that closing sends nothing and that a send to a port with nothing
 * listening ends in a message box.
 */
using System;
using System.Linq;
using System.Web;
using System.Windows.Forms;
using garlevan.ErrRep;
using Xunit;

namespace ToDo.Tests
{
    public class ErrorReporterTests
    {
        /// <summary>
        /// The ampersand and equals signs must be escaped in the posted form, so a round trip
        /// proves each field arrives whole.
        /// </summary>
        private const string Trace = "System.Exception: a=1 & b=2\n  at X.Y() in C:\\a&b=c.cs:line 3";

        [Fact]
        public void SendPostsTheReportWithEveryFieldDecodedWhole()
        {
            using (var srv = new Listener())
            {
                var rep = new ErrorReporter(srv.Address, "ToDo Test");
                string title = null, intro = null;
                Ui.Every(() =>
                {
                    Form f = Ui.OpenForm("frmError");
                    // Returning false until the dialog exists lets the callback try again on a
                    // later tick.
                    if (f == null) return false;
                    title = f.Text;
                    intro = Ui.Find<Label>(f, "labLongDesc").Text;
                    Ui.Find<TextBox>(f, "txName").Text = "notes & more=1";
                    Ui.Find<TextBox>(f, "txCustom").Text = "me@example.org";
                    Ui.Find<Button>(f, "cmdSend").PerformClick();
                    return true;
                });
                rep.Report(Trace);

                Assert.True(Ui.PumpUntil(() => srv.Bodies.Count == 1));
                var fields = HttpUtility.ParseQueryString(srv.Bodies[0]);
                // The keys must arrive in exactly this order.
                Assert.Equal(new[] { "exception", "mail", "notes", "program", "system" }, fields.AllKeys);
                Assert.Equal(Trace, fields["exception"]);
                Assert.Equal("me@example.org", fields["mail"]);
                Assert.Equal("notes & more=1", fields["notes"]);
                Assert.Equal("ToDo Test", fields["program"]);
                Assert.Equal(Environment.OSVersion.ToString(), fields["system"]);
                Assert.Contains("ToDo Test", title);
                Assert.False(string.IsNullOrEmpty(intro));
            }
        }

        [Fact]
        public void DontSendPostsNothingAndAFailedSendSaysSo()
        {
            using (var srv = new Listener())
            {
                Ui.Every(() => Ui.Click(Ui.OpenForm("frmError"), "cmdClose"));
                new ErrorReporter(srv.Address, "ToDo").Report(new Exception("boom"));
                // The condition never holds, so this waits the full 500 to give a stray post time
                // to arrive.
                Ui.PumpUntil(() => false, 500);
                Assert.Empty(srv.Bodies);
            }

            // Nothing listens on this port: Send must tell the user instead of throwing. Each
            // timer is held back while its own tick runs, so the message box needs a second one.
            string said = null;
            Ui.Every(() => Ui.Click(Ui.OpenForm("frmError"), "cmdSend"));
            Ui.Every(() =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Text == "Connection error");
                if (box == null) return false;
                said = box.Text;
                box.Close();
                return true;
            });
            new ErrorReporter("http://127.0.0.1:" + Ui.FreePort() + "/errep", "ToDo").Report("boom");
            Assert.Equal("Connection error", said);
        }
    }
}

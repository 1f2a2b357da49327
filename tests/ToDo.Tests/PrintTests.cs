using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;
using static ToDo.Tests.Lists;

namespace ToDo.Tests
{
    /// <summary>Job 15: Page Setup, Print preview and Print to the CUPS PDF printer (stubs/printer/setup.sh).</summary>
    public class PrintTests
    {
        private static frmMain OpenLong(int parRows)
        {
            return Open(Enumerable.Range(0, parRows).Select(i => Row("Task " + i, i % 5 == 0 ? 0 : 1, parDone: i % 7 == 0)).ToArray());
        }

        /// <summary>Answers the next dialog titled parTitle with its button parButton.</summary>
        private static void Press(string parTitle, string parButton)
        {
            Ui.Every(() =>
            {
                Form dlg = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == parTitle && f.Visible);
                if (dlg == null) return false;
                Ui.All(dlg).OfType<Button>().First(b => b.Text == parButton).PerformClick();
                return true;
            });
        }

        [Fact]
        public void PageSetupPreviewAndPrintReachThePrinter()
        {
            frmMain frm = OpenLong(150);
            Press("Page Setup", "OK");
            Ui.Menu(frm, "mnuPagSetup");

            bool previewed = false;
            Ui.WhenOpen("PrintPreview", f => previewed = true);
            Ui.Menu(frm, "mnuPrintPreview");
            Assert.True(previewed);

            string pdfDir = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
            Directory.CreateDirectory(pdfDir);
            var before = new HashSet<string>(Directory.GetFiles(pdfDir));
            Press("Print", "OK");
            Ui.Menu(frm, "mnuPrint");
            string pdf = null;
            Assert.True(Ui.PumpUntil(() => (pdf = Directory.GetFiles(pdfDir).FirstOrDefault(p => !before.Contains(p))) != null, 20000), "no PDF printed");
            Ui.PumpUntil(() => File.ReadAllText(pdf).Contains("%%EOF"), 5000);
            Assert.True(Regex.Matches(File.ReadAllText(pdf), @"/Type\s*/Page\b").Count > 1);
            frm.Dispose();
        }

        [Fact]
        public void PagesBreakWhereTheListFillsThemWithNoEmptyLastPage()
        {
            frmMain frm = OpenLong(100);
            var doc = Ui.Get<PrintDocument>(frm, "pPrintDoc");
            var ends = new List<int>();
            doc.PrintPage += (s, e) => ends.Add(e.HasMorePages ? Ui.Get<int>(frm, "pPrintRowAt") : -1);
            Ui.Call(frm, "pSaveFile", false, false);
            doc.PrintController = new PreviewPrintController();
            doc.Print();
            int perPage = ends[0];
            Assert.True(perPage > 1 && perPage < 100);
            Assert.Equal(Enumerable.Range(1, ends.Count - 1).Select(i => i * perPage), ends.Take(ends.Count - 1));
            Assert.Equal(-1, ends.Last());
            frm.Dispose();

            // A list that fills its last page exactly asks for no further page.
            frm = OpenLong(perPage * 2);
            doc = Ui.Get<PrintDocument>(frm, "pPrintDoc");
            int pages = 0;
            doc.PrintPage += (s, e) => pages++;
            Ui.Call(frm, "pSaveFile", false, false);
            doc.PrintController = new PreviewPrintController();
            doc.Print();
            Assert.Equal(2, pages);
            frm.Dispose();
        }
    }
}

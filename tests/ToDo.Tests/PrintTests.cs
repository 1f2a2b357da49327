/*
 * Tests printing of a long list. It covers the page setup, print preview and print menus, and how
 * rows are divided into pages. OpenLong builds parRows rows named Task 0 upward; every fifth row
 * is a root and every seventh is done. Press polls for a dialog by title and clicks one of its
 * buttons so that the modal menu command can return. QueueEmpty asks CUPS's lpstat whether any job
 * is left. The first test counts new PDF files in the PDF folder under HOME. The second hooks
 * PrintPage on the window's PrintDocument and uses a PreviewPrintController, so no printer is
 * involved.
 */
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
    /// <summary>Page Setup, Print preview and Print to the CUPS PDF printer (stubs/printer/setup.sh).</summary>
    public class PrintTests
    {
        private static frmMain OpenLong(int parRows)
        {
            // Row i is at level 0 when i is a multiple of 5 and at level 1 otherwise, so Task 0,
            // Task 5 and so on each head four children. Rows where i is a multiple of 7 are done.
            return Open(Enumerable.Range(0, parRows).Select(i => Row("Task " + i, i % 5 == 0 ? 0 : 1, parDone: i % 7 == 0)).ToArray());
        }

        /// <summary>Answers the next dialog titled parTitle with its button parButton.</summary>
        private static void Press(string parTitle, string parButton)
        {
            Ui.Every(() =>
            {
                // Only a visible form with that exact title is answered.
                Form dlg = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == parTitle && f.Visible);
                if (dlg == null) return false;
                Ui.All(dlg).OfType<Button>().First(b => b.Text == parButton).PerformClick();
                return true;
            });
        }

        /// <summary>Whether the printer's queue is empty (CUPS's lpstat lists no job).</summary>
        private static bool QueueEmpty()
        {
            var psi = new System.Diagnostics.ProcessStartInfo("lpstat", "-o") { UseShellExecute = false, RedirectStandardOutput = true };
            using (var p = System.Diagnostics.Process.Start(psi))
            {
                string jobs = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                // lpstat -o lists one line per pending job, so empty output means the queue has
                // drained.
                return jobs.Trim() == "";
            }
        }

        [Fact]
        public void PageSetupPreviewAndPrintReachThePrinter()
        {
            frmMain frm = OpenLong(150);
            Press("Page Setup", "OK");
            Ui.Menu(frm, "mnuPagSetup");

            string pdfDir = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
            Directory.CreateDirectory(pdfDir);
            // Files already in the folder are remembered, so that only PDFs from this test are
            // counted.
            var before = new HashSet<string>(Directory.GetFiles(pdfDir));
            string[] printed = null;
            // Preview, Print, Preview, Print: each preview stays on screen, each print makes one PDF.
            for (int i = 1; i <= 2; i++)
            {
                bool previewed = false;
                Ui.WhenOpen("PrintPreview", f => previewed = true);
                Ui.Menu(frm, "mnuPrintPreview");
                Assert.True(previewed);

                Press("Print", "OK");
                Ui.Menu(frm, "mnuPrint");
                // Waits up to 30 seconds for the i-th new PDF and an empty queue, so the count is
                // not taken while a job is still running.
                Assert.True(Ui.PumpUntil(() => (printed = Directory.GetFiles(pdfDir).Where(p => !before.Contains(p)).ToArray()).Length >= i
                    && QueueEmpty(), 30000), "no PDF printed");
                Assert.Equal(i, printed.Length);
            }
            string pdf = printed[0];
            // Waits for the PDF's end-of-file marker before reading it. More than one page object
            // shows that the 150 rows spanned several pages.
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
            // At each page, records pPrintRowAt if another page follows and -1 on the last page.
            doc.PrintPage += (s, e) => ends.Add(e.HasMorePages ? Ui.Get<int>(frm, "pPrintRowAt") : -1);
            Ui.Call(frm, "pSaveFile", false, false);
            doc.PrintController = new PreviewPrintController();
            doc.Print();
            int perPage = ends[0];
            Assert.True(perPage > 1 && perPage < 100);
            // Every full page must end a further perPage rows on. For example, with 40 rows per
            // page and 100 rows, the records are 40, 80, then -1 for the third page.
            Assert.Equal(Enumerable.Range(1, ends.Count - 1).Select(i => i * perPage), ends.Take(ends.Count - 1));
            Assert.Equal(-1, ends.Last());
            // Printed again, as the preview window's Print button does, it starts from the first row.
            int[] first = ends.ToArray();
            ends.Clear();
            doc.Print();
            Assert.Equal(first, ends);
            frm.Dispose();

            // A list that fills its last page exactly asks for no further page.
            frm = OpenLong(perPage * 2);
            doc = Ui.Get<PrintDocument>(frm, "pPrintDoc");
            int pages = 0;
            doc.PrintPage += (s, e) => pages++;
            Ui.Call(frm, "pSaveFile", false, false);
            doc.PrintController = new PreviewPrintController();
            doc.Print();
            // perPage·2 rows fill exactly two pages, so a third, empty page must not be asked for.
            Assert.Equal(2, pages);
            frm.Dispose();
        }
    }
}

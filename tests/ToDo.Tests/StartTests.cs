/*
 * Tests the program's start through Utility.Main, the reporting of errors, and the settings saved
 * in config.xml and restored at the next start. NewMain builds a frmMain and points pCfgFile at a
 * test folder before the caller shows the window, so settings are read from and written to that
 * folder; SafeStart is set the same way. Modal windows that the code under test opens are answered
 * by Ui callbacks set up before the call that opens them. Tests that change Utility.SwiPri set it
 * back to true at the end.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using Xunit;

namespace ToDo.Tests
{
    /// <summary>The start and the settings kept between runs.</summary>
    public class StartTests
    {
        /// <summary>A main window as the program builds it, with its settings file in parDir instead of the user's folder.</summary>
        internal static frmMain NewMain(string parDir, bool parSafe = false)
        {
            var frm = new frmMain();
            // Set after construction and before the caller's Show; the tests find the settings
            // applied once the window is shown.
            Ui.Set(frm, "pCfgFile", Path.Combine(parDir, "config.xml"));
            frm.SafeStart = parSafe;
            return frm;
        }

        [Fact]
        public void MainOpensTheWindowAndSendsErrorsToTheReporter()
        {
            string dir = Ui.TempDir();
            frmMain main = null;
            bool partsShown = false, reported = false;

            // Utility.Main runs its own message loop and does not return until the window closes.
            // A timer started beforehand therefore finds the window and acts inside that loop.
            var step = new Timer { Interval = 100 };
            step.Tick += (s, e) =>
            {
                main = (frmMain)Ui.OpenForm("frmMain");
                if (main == null || !main.Visible) return;
                step.Stop();
                // The settings path is moved to the test folder once the window is visible, so any
                // settings written on quitting would land there. The final check finds none.
                Ui.Set(main, "pCfgFile", Path.Combine(dir, "config.xml"));
                // /safe is expected to give SafeStart, four top menus, and the main panels
                // visible.
                partsShown = main.SafeStart && main.Menu.MenuItems.Count == 4
                    && new[] { "panTop", "panBottom", "toolBar1", "labDate", "treeToDo", "txSearch" }.All(n => Ui.Get<Control>(main, n).Visible);
                // An error in a handler that the window's message loop runs.
                bool thrown = false;
                Control lab = Ui.Get<Control>(main, "labDate");
                // Thrown once only, from a Paint handler, so the error rises through the window's
                // message loop and is shown in frmError.
                lab.Paint += (s2, e2) => { if (!thrown) { thrown = true; throw new InvalidOperationException("error while running"); } };
                lab.Invalidate();
            };
            step.Start();
            Ui.Every(() =>
            {
                Form f = Ui.OpenForm("frmError");
                if (f == null) return false;
                reported = Ui.Find<TextBox>(f, "txError").Text.Contains("error while running");
                Ui.Click(f, "cmdClose");
                return true;
            });
            Ui.Every(() =>
            {
                // After the report is read and frmError has closed, quitting is answered No and
                // the window closed, which ends Main.
                if (!reported || Ui.OpenForm("frmError") != null) return false;
                Ui.Answer("No");
                main.Close();
                return true;
            });
            Ui.Call(typeof(Utility), "Main", (object)new[] { "/safe" });

            Assert.True(partsShown);
            Assert.True(reported);
            Assert.False(File.Exists(Path.Combine(dir, "config.xml")));
        }

        [Fact]
        public void AnErrorFromAMenuShortcutGoesToThreadException()
        {
            frmMain frm = Lists.Open(Lists.Row("A", 0));
            // A row with no DueTo cannot be read.
            string bad = Lists.Write(Ui.TempDir(), "<todo><Title>NoDue</Title><Priority>3</Priority><Level>0</Level></todo>");
            Exception seen = null;
            System.Threading.ThreadExceptionEventHandler hook = (s, e) => seen = e.Exception;
            Application.ThreadException += hook;
            // The reporter that an earlier start through Utility.Main hooked may show its window too.
            Timer close = Ui.Every(() => Ui.Click(Ui.OpenForm("frmError"), "cmdClose"));
            Ui.FileDialog(bad);
            try
            {
                // Ctrl+O opens the bad file from the keyboard. Its InvalidCastException is
                // expected to reach ThreadException and leave the window open.
                Ui.Press(frm, "ctrl+o");
            }
            finally
            {
                // The timer and the handler are removed even if the press throws, so they do not
                // reach later tests.
                close.Stop();
                Application.ThreadException -= hook;
            }
            Assert.IsType<InvalidCastException>(seen);
            Assert.False(frm.IsDisposed);
            frm.Dispose();
        }

        [Fact]
        public void QuittingSavesTheSettingsAndTheNextStartRestoresThem()
        {
            string dir = Ui.TempDir(), list = Path.Combine(dir, "list.xml");
            var frm = NewMain(dir);
            frm.Show();
            // One item saved to list, so the next start has a last file to reopen.
            Ui.Call(frm, "AddNode");
            Ui.Set(frm, "pFileName", list);
            Ui.Menu(frm, "mnuSave");
            // Each menu item toggles its setting once from its starting state.
            foreach (string mnu in new[] { "mnuOnTop", "mnuSwiPri", "mnuSwiToolBar", "mnuSwiSearchBar", "SwiAuto", "mnuSwiStuffAtStartup", "mnuSwiWarnDelete" })
                Ui.Menu(frm, mnu);
            frm.Bounds = new Rectangle(30, 40, 420, 480);
            frm.DetailsWndSize = new Size(450, 320);
            var font = new Font(FontFamily.GenericSansSerif, 11F, FontStyle.Italic);
            Ui.Get<FontDialog>(frm, "fontdiag").Font = font;
            Ui.Call(frm, "SetNotifyIcon", 2);
            frm.Close();
            // SwiPri is set to true after closing, so the false read at the next start can only
            // come from the saved settings.
            Utility.SwiPri = true;

            var next = NewMain(dir);
            next.Show();
            try
            {
                Assert.Equal(new Rectangle(30, 40, 420, 480), next.Bounds);
                Assert.True(next.TopMost);
                Assert.False(Utility.SwiPri);
                foreach (string mnu in new[] { "mnuOnTop", "SwiAuto", "mnuSwiStuffAtStartup", "mnuSwiWarnDelete" })
                    Assert.True(Ui.Get<MenuItem>(next, mnu).Checked, mnu);
                foreach (string mnu in new[] { "mnuSwiPri", "mnuSwiToolBar", "mnuSwiSearchBar" })
                    Assert.False(Ui.Get<MenuItem>(next, mnu).Checked, mnu);
                Assert.False(Ui.Get<Panel>(next, "panTop").Visible);
                Assert.Equal(new Size(450, 320), next.DetailsWndSize);
                Font f = Ui.Get<FontDialog>(next, "fontdiag").Font;
                Assert.Equal(new object[] { font.Name, font.Size, font.Style }, new object[] { f.Name, f.Size, f.Style });
                Assert.True(WindowTests.ChooseFontSize(next, "12"));
                // The notify icon choice of 2 set before quitting is read back.
                Assert.Equal(2, Ui.Call(next, "GetNotifyIcon"));
                Assert.Equal(list, Ui.Get<string>(next, "pFileName"));
                Assert.Single(Ui.Get<TreeView>(next, "treeToDo").Nodes.Cast<TreeNode>());
                // A frmImminent window is expected open after the restored start. It is closed in
                // finally.
                Assert.NotNull(Ui.OpenForm("frmImminent"));
            }
            finally
            {
                Ui.OpenForm("frmImminent")?.Close();
                next.Close();
                // SwiPri is set back to true for the other tests.
                Utility.SwiPri = true;
            }
        }

        [Fact]
        public void FirstStartCopiesTheConfigOfAnEarlierVersion()
        {
            // Earlier versions kept config.xml in sibling folders of this version's own.
            string prev = Path.Combine(Path.GetDirectoryName(Application.LocalUserAppDataPath), "0.9.1.0");
            Directory.CreateDirectory(prev);
            // The old file turns OnTop on, which a default start would not.
            File.WriteAllText(Path.Combine(prev, "config.xml"), "<Config><data><OnTop>true</OnTop></data></Config>");
            try
            {
                string dir = Ui.TempDir();
                var frm = NewMain(dir);
                frm.Show();
                // TopMost shows the old settings were read, and the file is expected copied into
                // the new folder.
                Assert.True(frm.TopMost);
                Assert.True(File.Exists(Path.Combine(dir, "config.xml")));
                frm.Dispose();
            }
            finally
            {
                // The fake earlier-version folder is removed even when an assertion fails.
                Directory.Delete(prev, true);
            }
        }

        [Fact]
        public void SafeStartSkipsTheSettingsButSaveOpenAndTrayIconWork()
        {
            string dir = Ui.TempDir(), list = Path.Combine(dir, "list.xml"), cfg = Path.Combine(dir, "config.xml");
            // These settings turn OnTop on and hide the toolbar. The safe start must ignore both.
            File.WriteAllText(cfg, "<Config><data><OnTop>true</OnTop><ShowToolBar>false</ShowToolBar></data></Config>");
            string settings = File.ReadAllText(cfg);
            var frm = NewMain(dir, true);
            frm.Show();
            Assert.False(frm.TopMost);
            Assert.True(Ui.Get<Panel>(frm, "panTop").Visible);

            Ui.Call(frm, "AddNode");
            Ui.Set(frm, "pFileName", list);
            Ui.Menu(frm, "mnuSave");
            // Saving, opening and the tray icon still work under a safe start.
            Ui.Call(frm, "pLoadFile", list);
            Ui.Call(frm, "SetNotifyIcon", 1);
            Assert.Equal(1, Ui.Call(frm, "GetNotifyIcon"));
            Assert.Single(Ui.Get<TreeView>(frm, "treeToDo").Nodes.Cast<TreeNode>());

            // With autosave on, the list is saved on quitting, and No keeps the user's settings as they were.
            Ui.Menu(frm, "SwiAuto");
            Ui.Get<TreeView>(frm, "treeToDo").Nodes[0].Text = "Saved on quit";
            Ui.Answer("No");
            // With autosave on, closing saves the renamed item, and the No answer leaves
            // config.xml as it was written.
            frm.Close();
            Assert.Contains("Saved on quit", File.ReadAllText(list));
            Assert.Equal(settings, File.ReadAllText(cfg));
        }

        [Fact]
        public void HiddenStartKeepsTheWindowHidden()
        {
            var frm = NewMain(Ui.TempDir(), true);
            // Hidden is set before Show, so the window must never appear.
            frm.Hidden = true;
            frm.Show();
            // Pumps messages for 300 ms, so a delayed show would have had time to happen.
            Ui.PumpUntil(() => false, 300);
            Assert.False(frm.Visible);
            frm.Dispose();
        }
    }
}

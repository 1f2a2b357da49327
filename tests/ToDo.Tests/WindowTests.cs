/*
 * Drives the main window and its dialogs through real menu items, buttons and reflection, covering
 * details, search, due items, view options, autosave, about, tray, toolbar and the docked bar. A
 * form that opens modally is handled by a Ui timer set up before the menu that opens it, so the
 * timer acts inside that form's own message loop. Each test builds its main window from rows of
 * the Lists helpers and disposes or closes it at the end.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static ToDo.Tests.Lists;

namespace ToDo.Tests
{
    /// <summary>The details window, search, stuff to do, view options, about, tray, toolbar and quit.</summary>
    public class WindowTests
    {
        /// <summary>Picks parSize in the size list of the real View > Font... dialog, as a click does, then parButton; says whether the tree's fonts could still be drawn meanwhile.</summary>
        internal static bool ChooseFontSize(frmMain parFrm, string parSize, string parButton = "OK")
        {
            // Stays false if the tick never reaches the font check, so a dialog that never opens
            // reads as not drawable.
            bool drawable = false;
            // The timer must exist before mnuFont is clicked, since the Font dialog is modal and
            // only its own loop runs the ticks.
            Ui.Every(() =>
            {
                Form dlg = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Font" && f.Visible);
                if (dlg == null) return false;
                // The size list is told apart from the other list boxes by holding the entry "72".
                Ui.All(dlg).OfType<ListBox>().First(l => l.Items.Contains("72")).SelectedItem = parSize;
                // Every node's font and the tree's own font must still give a height while the
                // dialog is open; a font that throws ArgumentException there counts as not
                // drawable.
                drawable = Tree(parFrm).Nodes.Cast<TreeNode>().Select(n => n.NodeFont).Concat(new[] { Tree(parFrm).Font }).All(f =>
                {
                    try { return f.GetHeight() > 0; }
                    catch (ArgumentException) { return false; }
                });
                Ui.All(dlg).OfType<Button>().First(b => b.Text == parButton).PerformClick();
                return true;
            });
            // Returns only once the dialog has closed, so drawable has been set by the tick above.
            Ui.Menu(parFrm, "mnuFont");
            return drawable;
        }

        [Fact]
        public void DetailsOkWritesTheItemCancelDoesNotAndTheSizeIsKept()
        {
            frmMain frm = Open(Row("A", 0));
            ToDoItem a = Item(frm, "A");
            Select(frm, "A");

            Ui.Menu(frm, "mnuProp");
            Form dtl = Ui.OpenForm("frmProperties");
            Assert.Equal("Details - A", dtl.Text);
            // The window first opens at its minimum size, which the resize below changes.
            Assert.Equal(dtl.MinimumSize, dtl.Size);
            Ui.Find<TextBox>(dtl, "txTitle").Text = "A renamed";
            Ui.Find<ComboBox>(dtl, "RifPri").SelectedIndex = 1;
            Ui.Find<CheckBox>(dtl, "SwiDate").Checked = true;
            // The date part of DatMax and the time part of timMax combine into the single DueTo
            // value checked below.
            Ui.Find<DateTimePicker>(dtl, "DatMax").Value = new DateTime(2026, 5, 6);
            Ui.Find<DateTimePicker>(dtl, "timMax").Value = new DateTime(2000, 1, 1, 14, 30, 0);
            // The description box is the RichTextBox whose name is empty.
            RichTextBox rtx = Ui.Find<RichTextBox>(dtl, "");
            rtx.Text = "Some description";
            // The new size is stored in DetailsWndSize on OK and given back to the window when it
            // opens again.
            dtl.Size = new Size(500, 420);
            Ui.Click(dtl, "pulOk");

            Assert.Equal(new object[] { "A renamed", 1, new DateTime(2026, 5, 6, 14, 30, 0), "Some description" },
                new object[] { a.Title, a.Priority, a.DueTo, a.SimpleExtendedText });
            Assert.Contains("Some description", a.ExtendedText);
            Assert.Equal(new Size(500, 420), frm.DetailsWndSize);

            Ui.Menu(frm, "mnuProp");
            dtl = Ui.OpenForm("frmProperties");
            Assert.Equal(new Size(500, 420), dtl.Size);
            // TrimEnd drops any trailing whitespace the rich text box adds after the text.
            Assert.Equal("Some description", Ui.Find<RichTextBox>(dtl, "").Text.TrimEnd());
            Ui.Find<TextBox>(dtl, "txTitle").Text = "not kept";
            Ui.Find<CheckBox>(dtl, "SwiDate").Checked = false;
            // Cancel must leave both the title and the due date as the earlier OK set them.
            Ui.Click(dtl, "pulCancel");
            Assert.Equal("A renamed", a.Title);
            Assert.Equal(new DateTime(2026, 5, 6, 14, 30, 0), a.DueTo);
            frm.Dispose();
        }

        [Fact]
        public void SearchFindsTitlesAndDetailsOpenItemsFirstAndActsOnTheTree()
        {
            frmMain frm = Open(Row("Call O'Brien", 0, parDone: true), Row("Lunch", 0, parDetails: "with O'Brien"), Row("Other", 0));
            var lst = Ui.Get<ListView>(frm, "lstSearch");
            // Lower-case text still finds "O'Brien", so the match ignores case and accepts the
            // apostrophe.
            Ui.Get<TextBox>(frm, "txSearch").Text = "o'brien";
            Ui.Click(frm, "pulSearch");
            Assert.True(lst.Visible);
            // Lunch matches through its details and comes before the done "Call O'Brien"; Other
            // matches nothing and is left out.
            Assert.Equal(new[] { "Lunch", "Call O'Brien" }, lst.Items.Cast<ListViewItem>().Select(i => i.Text));

            // Selecting a result selects its node in the tree, and checking it checks that node.
            lst.Items[0].Selected = true;
            Assert.Same(Node(frm, "Lunch"), Tree(frm).SelectedNode);
            lst.Items[0].Checked = true;
            Assert.True(Node(frm, "Lunch").Checked);

            // A second click hides the results and sets the button text back to Search.
            Ui.Click(frm, "pulSearch");
            Assert.False(lst.Visible);
            Assert.Equal("Search", Ui.Get<Button>(frm, "pulSearch").Text);
            frm.Dispose();
        }

        [Fact]
        public void StuffToDoListsOpenItemsDueByTodaySoonestFirst()
        {
            string today = DateTime.Today.ToString("yyyy-MM-dd"), yesterday = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
            // Only open items due by the end of today should appear: Done late is done, Tomorrow
            // is due after today and Someday has no due time.
            frmMain frm = Open(Row("Tonight", 0, parDue: today + "T23:00:00"), Row("Late", 1, parPri: 0, parDue: yesterday + "T09:00:00"),
                Row("Done late", 1, parDone: true, parDue: yesterday + "T08:00:00"),
                Row("Tomorrow", 0, parDue: DateTime.Today.AddDays(1).ToString("yyyy-MM-dd") + "T00:00:00"), Row("Someday", 0));
            string[] listed = null;
            Color first = Color.Empty;
            Ui.Menu(frm, "mnuViewImminent");
            Form f = Ui.OpenForm("frmImminent");
            var items = Ui.Find<ListView>(f, "lstItems").Items.Cast<ListViewItem>().ToArray();
            listed = items.Select(i => i.Text).ToArray();
            first = items[0].ForeColor;
            f.Close();
            // Late is due yesterday, before Tonight, so it is listed first.
            Assert.Equal(new[] { "Late", "Tonight" }, listed);
            // The overdue first item is drawn in dark red.
            Assert.Equal(Color.DarkRed, first);

            // Clicking the date label, called here by reflection, opens the same window.
            Ui.Call(frm, "LabDateClick", frm, EventArgs.Empty);
            Assert.NotNull(Ui.OpenForm("frmImminent"));
            Ui.OpenForm("frmImminent").Close();
            frm.Dispose();
        }

        [Fact]
        public void ViewOptionsSwitchOnTopBarsFontAndTrayIcon()
        {
            frmMain frm = Open(Row("A", 0));
            Ui.Menu(frm, "mnuOnTop");
            Assert.True(frm.TopMost);
            Ui.Menu(frm, "mnuSwiToolBar");
            Ui.Menu(frm, "mnuSwiSearchBar");
            // panTop turns visible again when the toolbar is switched back on, so it belongs to
            // the toolbar and panBottom to the search bar.
            Assert.False(Ui.Get<Panel>(frm, "panTop").Visible);
            Assert.False(Ui.Get<Panel>(frm, "panBottom").Visible);
            Ui.Menu(frm, "mnuSwiToolBar");
            Assert.True(Ui.Get<Panel>(frm, "panTop").Visible);

            // Mono's FontDialog disposes its Font whenever the choice changes: the tree's fonts must stay drawable, twice.
            Assert.True(ChooseFontSize(frm, "12"));
            // A chosen size reaches both the tree font and each existing node's font.
            Assert.Equal(new[] { 12F, 12F }, new[] { Tree(frm).Font.Size, Node(frm, "A").NodeFont.Size });
            Assert.True(ChooseFontSize(frm, "14"));
            // Mono's FontDialog keeps a changed choice after Cancel: new items and the saved settings must not take it.
            Assert.True(ChooseFontSize(frm, "28", "Cancel"));
            Ui.Menu(frm, "mnuAddNew");
            // The new item takes 14 and not the 28 left in the cancelled dialog.
            Assert.Equal(14F, Node(frm, "New item ").NodeFont.Size);

            // Set up before mnuTrayIcon, because the icon chooser is modal; the third icon in the
            // list is chosen.
            Ui.WhenOpen("frmTrayIcon", f =>
            {
                Ui.Find<ListView>(f, "lstIcons").Items[2].Selected = true;
                Ui.Click(f, "pulOk");
            });
            Ui.Menu(frm, "mnuTrayIcon");
            Assert.Equal(2, Ui.Call(frm, "GetNotifyIcon"));
            // The message box shown while the window closes is answered Yes by a timer set up
            // beforehand.
            Ui.Answer("Yes");
            frm.Close();
            // The saved settings keep size 14, not the cancelled 28.
            Assert.Contains("<FontSize>14</FontSize>", File.ReadAllText(Ui.Get<string>(frm, "pCfgFile")));
        }

        [Fact]
        public void AutosaveWritesTheListOnQuit()
        {
            // The list file is written into a fresh temporary folder, and the main window is
            // created with that folder.
            string dir = Ui.TempDir(), list = Write(dir, Row("A", 0));
            frmMain frm = StartTests.NewMain(dir);
            frm.Show();
            Ui.Call(frm, "pLoadFile", list);
            Ui.Menu(frm, "SwiAuto");
            Select(frm, "A");
            Ui.Menu(frm, "mnuAddNew");
            // Quitting must dispose the window and save the list with the new item, since autosave
            // was switched on.
            Ui.Menu(frm, "mnuQuit");
            Assert.True(frm.IsDisposed);
            // A tray icon still shown is removed by its finalizer at shutdown, which crashes Mono.
            Assert.False(Ui.Get<NotifyIcon>(frm, "Ni").Visible);
            Assert.Contains("<Title>New item </Title>", File.ReadAllText(list));
            Assert.Contains("<Autosave>true</Autosave>", File.ReadAllText(Path.Combine(dir, "config.xml")));
        }

        [Fact]
        public void AboutShowsTheTitleAndVersion()
        {
            frmMain frm = Open(Row("A", 0));
            string text = null;
            // Joins the text of every control in the About window so one string can be searched.
            Ui.WhenOpen("frmAbout", f => text = string.Join(" ", Ui.All(f).Select(c => c.Text)));
            Ui.Menu(frm, "mnuAbout");
            Assert.Contains("garlevan's ToDo", text);
            Assert.Contains(Application.ProductVersion, text);
            frm.Dispose();
        }

        [Fact]
        public void TrayIconClickAndHotkeyToggleTheWindow()
        {
            frmMain frm = Open(Row("A", 0));
            // A tray click on a visible window hides it.
            Ui.Call(frm, "Ni_Click", frm, EventArgs.Empty);
            Assert.False(frm.Visible);
            Message hotkey = Message.Create(frm.Handle, 0x312, IntPtr.Zero, IntPtr.Zero);
            // The message built in hotkey is passed straight to WndProc and brings the window
            // back.
            Ui.Call(frm, "WndProc", hotkey);
            Assert.True(frm.Visible);
            frm.Dispose();
        }

        [Fact]
        public void ToolbarButtonsAreDrawnShowTheirTextOnHoverAndRunTheirCommand()
        {
            frmMain frm = Open(Row("A", 0));
            var bar = Ui.Get<ToolBar>(frm, "toolBar1");
            var lab = Ui.Get<Label>(frm, "labDate");
            bar.Refresh();
            ToolBarButton add = bar.Buttons.Cast<ToolBarButton>().First(b => b.Des == "Add Item");
            // The expected Add Item area is X 4 + 2 * 22 + 7 = 55, Y 4, 16 by 16, measured after
            // the Refresh above.
            Assert.Equal(new Rectangle(4 + 2 * 22 + 7, 4, 16, 16), add.Area);

            // The point is the middle of that 16 by 16 area.
            Point p = new Point(add.Area.X + 8, add.Area.Y + 8);
            // Hovering a button shows its Des text in labDate.
            Ui.Call(bar, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
            Assert.Equal("Add Item", lab.Text);
            Ui.Call(bar, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
            // Pressing and releasing on the same button runs Add Item, so the tree grows from one
            // node to two.
            Ui.Call(bar, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
            Assert.Equal(2, Tree(frm).Nodes.Count);
            // Moving the mouse to a point off every button puts the long date back in labDate.
            Ui.Call(bar, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 1, 1, 0));
            Assert.Equal(DateTime.Now.ToLongDateString(), lab.Text);
            frm.Dispose();
        }

        [Fact]
        public void TheDockedBarKeepsToTheRightEdgeAndGoesBack()
        {
            frmMain frm = Open(Row("A", 0));
            Rectangle before = frm.Bounds, area = Screen.FromControl(frm).WorkingArea;
            AppBar.RegisterBar(frm);
            // The first RegisterBar docks the window at the right edge, keeping its width and
            // taking the full working-area height.
            Assert.Equal(new Rectangle(area.Right - before.Width, area.Top, before.Width, area.Height), frm.Bounds);
            frm.Location = new Point(0, 0);
            // After the window is moved away, the message passed to WndProc puts its right side
            // back at the working area's right edge.
            Ui.Call(frm, "WndProc", Message.Create(frm.Handle, 0x7E, IntPtr.Zero, IntPtr.Zero));
            Assert.Equal(area.Right, frm.Right);
            // A second RegisterBar unregisters the bar and restores the bounds from before
            // docking.
            AppBar.RegisterBar(frm);
            Assert.False(AppBar.fBarRegistered);
            Assert.Equal(before, frm.Bounds);
            frm.Dispose();
        }
    }
}

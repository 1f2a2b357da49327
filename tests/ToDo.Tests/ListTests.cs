using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static ToDo.Tests.Lists;

namespace ToDo.Tests
{
    /// <summary>New, open and save a list; the load rules they rest on.</summary>
    public class ListTests
    {
        [Fact]
        public void OpenRestoresTheTreeAndSaveAsWritesItBack()
        {
            // A fixed Guid for A, so that both the loaded item and the saved row can be checked
            // against it.
            Guid g = Guid.NewGuid();
            string dir = Ui.TempDir();
            // Levels 0,1,2,0 make A the parent of B, B the parent of C, and D a second root. Only
            // A carries priority, due date, details, ID and Guid; the others keep Row's defaults.
            // C is stored collapsed.
            string list = Write(dir,
                Row("A", 0, parPri: 1, parDue: "2026-03-04T05:06:00", parDetails: "plain details", parId: 7, parGuid: g),
                Row("B", 1, parDone: true), Row("C", 2, parExpanded: false), Row("D", 0));
            frmMain frm = StartTests.NewMain(dir, true);
            frm.Show();

            // The answer is set up before the menu command, because the command opens the file
            // dialog that takes it.
            Ui.FileDialog(list);
            Ui.Menu(frm, "mnuLoad");
            Assert.Equal("A(B(C)),D", Dump(Tree(frm).Nodes));
            // The title carries only the file's name, not its folder.
            Assert.Equal("list.xml - garlevan's ToDo", frm.Text);
            ToDoItem a = Item(frm, "A");
            Assert.True(a.Node.IsExpanded);
            // Priority 1 is expected to draw A in red. The stored due string is read back as a
            // DateTime to the minute.
            Assert.Equal(new object[] { 1, new DateTime(2026, 3, 4, 5, 6, 0), "plain details", 7, g, Color.Red },
                new object[] { a.Priority, a.DueTo, a.SimpleExtendedText, a.ID, a.Guid, a.Node.ForeColor });
            Assert.True(Node(frm, "B").Checked);
            // A checked item is drawn gray.
            Assert.Equal(Color.Gray, Node(frm, "B").ForeColor);

            // Save As switches the window to copy.xml, so the later plain Save writes there and
            // not to list.xml.
            string copy = Path.Combine(dir, "copy.xml");
            Ui.FileDialog(copy);
            Ui.Menu(frm, "mnuSavAs");
            Assert.Equal("copy.xml - garlevan's ToDo", frm.Text);
            // The rename is made on the node only, so the saved D2 shows that Save takes titles
            // from the tree.
            Node(frm, "D").Text = "D2";
            Ui.Menu(frm, "mnuSave");

            var ds = new DataSet();
            ds.ReadXml(copy);
            DataRow[] rows = ds.Tables["todo"].Rows.Cast<DataRow>().ToArray();
            // Each row's Title is followed by its Level: A at 0 gives A0, and the renamed D at
            // level 0 gives D20.
            Assert.Equal("A0 B1 C2 D20", string.Join(" ", rows.Select(r => r["Title"].ToString() + r["Level"])));
            Assert.Equal("true", rows[1]["Checked"]);
            Assert.Equal(g.ToString(), rows[0]["Guid"]);
            frm.Dispose();
        }

        [Fact]
        public void NewListEmptiesTheTreeAndTheTitle()
        {
            // B is selected before New, so that the later add can show the old selection has no
            // effect.
            frmMain frm = Open(Row("A", 0), Row("B", 1));
            Select(frm, "B");
            Ui.Menu(frm, "mnuNew");
            Assert.Empty(Tree(frm).Nodes);
            Assert.Equal("(untitled) - garlevan's ToDo", frm.Text);
            // Whatever was selected, a new item goes to the top of the new list.
            Ui.Menu(frm, "mnuAddNew");
            // The new item's title ends in a space. Dump shows it as a single root with no
            // children.
            Assert.Equal("New item ", Dump(Tree(frm).Nodes));
            frm.Dispose();
        }

        [Fact]
        public void AFileThatIsNotAListSaysUnrecognizedFormat()
        {
            frmMain frm = Open(Row("A", 0), Row("B", 1));
            Select(frm, "B");
            string bad = Path.Combine(Ui.TempDir(), "notes.txt");
            File.WriteAllText(bad, "just some notes");
            string caption = null;
            // The error box is modal, so a polling callback set up in advance reads its caption
            // and closes it; that lets mnuLoad return.
            Ui.Every(() =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name.Contains("MessageBox"));
                if (box == null) return false;
                caption = box.Text;
                box.Close();
                return true;
            });
            // The open list's path and text are kept, to prove later that nothing was written over
            // it.
            string list = Ui.Get<string>(frm, "pFileName"), before = File.ReadAllText(list);
            Ui.FileDialog(bad);
            Ui.Menu(frm, "mnuLoad");
            Assert.Equal("Error", caption);
            Assert.Empty(Tree(frm).Nodes);
            // The emptied list belongs to no file, and the file that failed is not the last file.
            Assert.Equal("(untitled) - garlevan's ToDo", frm.Text);
            // LastFile in the settings' Data table is expected to be empty, not the path of the
            // file that failed.
            Assert.Equal("", Ui.Get<DataSet>(frm, "pDsCfg").Tables["Data"].Rows[0]["LastFile"]);
            Ui.Menu(frm, "mnuAddNew");
            Assert.Equal("New item ", Dump(Tree(frm).Nodes));
            // Save asks for a name instead of writing over the list that was open before.
            string other = Path.Combine(Path.GetDirectoryName(list), "other.xml");
            Ui.FileDialog(other);
            Ui.Menu(frm, "mnuSave");
            // The earlier list is byte for byte unchanged, and the new item went to the name given
            // in the dialog.
            Assert.Equal(before, File.ReadAllText(list));
            Assert.Contains("<Title>New item </Title>", File.ReadAllText(other));
            frm.Dispose();
        }

        [Fact]
        public void LevelsNestAndClimbBackAsTheyWereSaved()
        {
            // Levels 0,1,2,0 climb two levels at once; a jump of two levels down makes a child of the row before.
            frmMain frm = Open(Row("A", 0), Row("B", 1), Row("C", 2), Row("D", 0), Row("E", 2), Row("F", 0));
            Assert.Equal("A(B(C)),D(E),F", Dump(Tree(frm).Nodes));
            frm.Dispose();
        }

        [Fact]
        public void StoredIdsAreKeptMissingOnesCountOnAndNewItemsTakeTheNext()
        {
            // A has no ID and gets 1. B keeps its stored 5. C and D follow B as 6 and 7.
            frmMain frm = Open(Row("A", 0), Row("B", 0, parId: 5), Row("C", 0), Row("D", 0, parGuid: Guid.Empty));
            Assert.Equal(new[] { 1, 5, 6, 7 }, new[] { "A", "B", "C", "D" }.Select(t => Item(frm, t).ID));
            // Missing and empty Guids are made anew, each its own, and written back into the row.
            Guid[] guids = new[] { "A", "D" }.Select(t => Item(frm, t).Guid).ToArray();
            Assert.DoesNotContain(Guid.Empty, guids);
            Assert.NotEqual(guids[0], guids[1]);
            Assert.Equal(guids[1], Item(frm, "D").Row["Guid"]);

            Select(frm, "D");
            Ui.Menu(frm, "mnuAddNew");
            // The added item takes 8, one past the highest ID in the list.
            Assert.Equal(8, ((ToDoItem)Tree(frm).SelectedNode.Tag).ID);
            frm.Dispose();
        }
    }
}

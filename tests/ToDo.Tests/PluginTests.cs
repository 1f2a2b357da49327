/*
 * Tests the plugins loaded into the main window and the IComunicator API they call. PluginFolder
 * is an xUnit class fixture. Before PluginTests runs, it copies the built plugin DLLs from the
 * test assembly's plugins folder into the plugins folder beside Application.StartupPath, and its
 * Dispose deletes that folder afterwards. Start writes a config.xml that names the plugins to
 * enable, so each test chooses which ones load. PluginMenu finds the example plugin's menu entries
 * by their text. Api reaches the communicator of the loaded plugin whose type is named Plugin.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ToDo.Plugin;
using Xunit;
using static ToDo.Tests.Lists;
using MenuItem = System.Windows.Forms.MenuItem;

namespace ToDo.Tests
{
    /// <summary>
    /// ToDo.exe looks for plugins in the plugins folder beside the program that runs, here the test host:
    /// the built plugins are put there for these tests and taken away after them.
    /// </summary>
    public sealed class PluginFolder : IDisposable
    {
        /// <summary>
        /// The destination follows the host's startup path, while the copy source below follows the
        /// test assembly's base directory.
        /// </summary>
        public readonly string Dir = Path.Combine(Application.StartupPath, "plugins");

        public PluginFolder()
        {
            Directory.CreateDirectory(Dir);
            // Overwrite is true, so DLLs already in the folder do not stop the copy.
            foreach (string dll in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "plugins"), "*.dll"))
                File.Copy(dll, Path.Combine(Dir, Path.GetFileName(dll)), true);
        }

        public void Dispose()
        {
            // The recursive delete removes the folder together with the copied DLLs.
            Directory.Delete(Dir, true);
        }
    }

    /// <summary>Plugins in ToDo.exe, the plugin API, AutoBackup.</summary>
    public class PluginTests : IClassFixture<PluginFolder>
    {
        /// <summary>A main window started with the user's settings in parDir, where parEnabled plugins are switched on.</summary>
        private static frmMain Start(string parDir, params string[] parEnabled)
        {
            // Each enabled name becomes its own plugins row. With no names, the file has only an
            // empty data element and no plugin is enabled.
            File.WriteAllText(Path.Combine(parDir, "config.xml"), "<Config>" + string.Concat(parEnabled.Select(p =>
                "<plugins><filename>" + p + "</filename><enabled>true</enabled></plugins>")) + "<data /></Config>");
            frmMain frm = StartTests.NewMain(parDir);
            frm.Show();
            return frm;
        }

        private static MenuItem PluginMenu(Menu parMenu)
        {
            // The example entries end in (example), some with an ellipsis, so both endings are
            // matched. Null means no such entry.
            return parMenu.MenuItems.Cast<MenuItem>().FirstOrDefault(m => m.Text.EndsWith("(example)") || m.Text.EndsWith("(example)..."));
        }

        private static IComunicator Api(frmMain parFrm)
        {
            // First throws unless a loaded plugin has a type named Plugin, so Api needs the
            // example plugin enabled.
            return ((PluginBase)Ui.Get<ArrayList>(parFrm, "pPlugins").Cast<object>().First(p => p.GetType().Name == "Plugin")).Comunicator;
        }

        [Fact]
        public void NewPluginsAreListedDisabledAndLoadAtTheNextStartOnceEnabled()
        {
            string dir = Ui.TempDir();
            frmMain frm = Start(dir);
            DataTable plugins = Ui.Get<DataSet>(frm, "pDsCfg").Tables["plugins"];
            // Both DLLs in the folder are listed in the settings even though config.xml named
            // neither, yet neither is loaded and the import menu stays hidden.
            Assert.Equal(new[] { "AutoBackup.dll", "ExamplePlugin.dll" }, plugins.Rows.Cast<DataRow>().Select(r => (string)r["filename"]).OrderBy(n => n));
            Assert.Empty(Ui.Get<ArrayList>(frm, "pPlugins"));
            Assert.False(Ui.Get<MenuItem>(frm, "mnuImp").Visible);

            // Cancel must leave every plugin disabled.
            Ui.WhenOpen("frmPlugins", f => Ui.Click(f, "pulCancel"));
            Ui.Menu(frm, "mnuPlugins");
            Assert.False(plugins.Rows.Cast<DataRow>().Any(r => (bool)r["enabled"]));
            Ui.WhenOpen("frmPlugins", f =>
            {
                var lst = Ui.Find<CheckedListBox>(f, "lstPlugins");
                // Checking every entry and pressing OK marks every row enabled.
                for (int i = 0; i < lst.Items.Count; i++) lst.SetItemChecked(i, true);
                Ui.Click(f, "pulOk");
            });
            Ui.Menu(frm, "mnuPlugins");
            Assert.True(plugins.Rows.Cast<DataRow>().All(r => (bool)r["enabled"]));
            frm.Close();

            // A second window on the same settings folder shows the two enabled plugins loading at
            // start. The example plugin adds entries to the import, export, edit and view menus,
            // to the tree's context menu, and a control with a status label.
            frm = StartTests.NewMain(dir);
            frm.Show();
            Assert.Equal(2, Ui.Get<ArrayList>(frm, "pPlugins").Count);
            Assert.True(Ui.Get<MenuItem>(frm, "mnuImp").Visible && Ui.Get<MenuItem>(frm, "mnuExp").Visible);
            foreach (string menu in new[] { "mnuImp", "mnuExp", "mnuTopEdit", "mnuView" })
                Assert.NotNull(PluginMenu(Ui.Get<MenuItem>(frm, menu)));
            Assert.NotNull(PluginMenu(Ui.Get<ContextMenu>(frm, "cmToDo")));
            Assert.Contains(frm.Controls.Cast<Control>(), c => c.Controls.ContainsKey("labExampleStatus"));

            // AddNode gives the details window an item to show.
            Ui.Call(frm, "AddNode");
            Ui.Menu(frm, "mnuProp");
            Form dtl = Ui.OpenForm("frmProperties");
            // OK marks the plugins' controls confirmed before the plugins hear of the change.
            Control pan = Ui.All(dtl).First(c => c.Text == "Add sibling").Parent;
            object confirmed = null;
            Api(frm).SelectedItemModified += delegate { confirmed = pan.Tag; };
            Ui.Click(dtl, "pulOk");
            Assert.Equal(true, confirmed);
            frm.Dispose();
        }

        [Fact]
        public void ThePluginApiReadsAndChangesTheListThroughTheExamplePlugin()
        {
            // A list of A with its child B.
            string dir = Ui.TempDir(), list = Write(dir, Row("A", 0), Row("B", 1));
            frmMain frm = Start(dir, "ExamplePlugin.dll");
            IComunicator api = Api(frm);
            Label status = (Label)Ui.All(frm).First(c => c.Name == "labExampleStatus");
            api.SendLoadCommand(list);
            // The status label shows the item's title and the file's name without its folder.
            Assert.Equal("Loaded: A in list.xml", status.Text);
            Assert.Same(frm, api.ToDoForm);

            Select(frm, "B");
            Assert.Equal("Selected: B in list.xml", status.Text);
            // The edit entry adds a child under the selected B.
            PluginMenu(Ui.Get<MenuItem>(frm, "mnuTopEdit")).PerformClick();
            Assert.Equal("A(B(Child of B))", Dump(Tree(frm).Nodes));

            string summary = null;
            // The summary window is polled for; the texts of its controls are gathered and the
            // window closed, so that the View entry's click can return.
            Ui.Every(() =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Item summary");
                if (box == null) return false;
                summary = string.Join(" ", Ui.All(box).Select(c => c.Text));
                box.Close();
                return true;
            });
            PluginMenu(Ui.Get<MenuItem>(frm, "mnuView")).PerformClick();
            Assert.NotNull(summary);

            PluginMenu(Ui.Get<MenuItem>(frm, "mnuExp")).PerformClick();
            // The export is written to the list's path with .txt appended, indenting two spaces
            // per level. Carriage returns are dropped so the check holds with either line ending.
            Assert.Equal("A\n  B\n    Child of B\n", File.ReadAllText(list + ".txt").Replace("\r", ""));

            Select(frm, "Child of B");
            // The context menu entry removes the selected Child of B.
            PluginMenu(Ui.Get<ContextMenu>(frm, "cmToDo")).PerformClick();
            Assert.Equal("A(B)", Dump(Tree(frm).Nodes));

            // The bar: Flatten loads the rows again at level 0 through LoadDataTable, Save and Reload.
            Button Bar(string parText) => Ui.All(frm).OfType<Button>().First(b => b.Text == parText);
            Bar("Flatten").PerformClick();
            Assert.Equal("A,B", Dump(Tree(frm).Nodes));
            // pFileName is pointed at list, so the bar's Save writes the flattened rows there.
            Ui.Set(frm, "pFileName", list);
            Bar("Save").PerformClick();
            Assert.Equal("Saved: A in list.xml", status.Text);
            // B is removed from the tree only, so Reload brings it back from the saved file.
            Node(frm, "B").Remove();
            Bar("Reload").PerformClick();
            Assert.Equal("A,B", Dump(Tree(frm).Nodes));

            // The details window: Add sibling and Remove by ID.
            Select(frm, "B");
            Ui.Menu(frm, "mnuProp");
            Form dtl = Ui.OpenForm("frmProperties");
            Ui.All(dtl).OfType<Button>().First(b => b.Text == "Add sibling").PerformClick();
            // Add sibling puts Plugin node after the selected root B.
            Assert.Equal("A,B,Plugin node", Dump(Tree(frm).Nodes));
            Ui.All(dtl).OfType<Button>().First(b => b.Text == "Remove by ID").PerformClick();
            Assert.Equal("A,Plugin node", Dump(Tree(frm).Nodes));
            // With nothing selected, on a new list, both do nothing.
            Ui.Menu(frm, "mnuNew");
            foreach (string button in new[] { "Add sibling", "Remove by ID" })
                Ui.All(dtl).OfType<Button>().First(b => b.Text == button).PerformClick();
            Assert.Empty(Tree(frm).Nodes);
            dtl.Close();

            // Import reads list as last saved, the flattened A and B.
            Ui.FileDialog(list);
            PluginMenu(Ui.Get<MenuItem>(frm, "mnuImp")).PerformClick();
            Assert.Equal("A,B", Dump(Tree(frm).Nodes));
            frm.Dispose();
        }

        [Fact]
        public void TheApiRefusesWhatTheHostCannotDo()
        {
            frmMain frm = Start(Ui.TempDir(), "ExamplePlugin.dll");
            // Only the enabled example plugin is loaded.
            Assert.Single(Ui.Get<ArrayList>(frm, "pPlugins"));
            IComunicator api = Api(frm);
            Ui.Call(frm, "pLoadFile", Write(Ui.TempDir(), Row("A", 0), Row("B", 1), Row("C", 0), Row("D", 0)));
            IToDoItem a = Item(frm, "A"), b = Item(frm, "B");

            // A, which has the child B, is refused, and so is a Guid that no item has.
            Assert.False(api.RemoveItem(a));
            Assert.False(api.RemoveItem(Guid.NewGuid()));
            // AddItem under an unknown Guid gives null.
            Assert.Null(api.AddItem(Guid.NewGuid()));
            // B has no children, and the API answers null for that.
            Assert.Null(api.GetItemChildren(b));
            Assert.Same(a, api.GetItemParent(b));
            Assert.Null(api.GetItemParent(a));
            Assert.Same(b, api.GetItemByID(b.Guid));

            // Added under A while D, the fourth root, is selected: A has fewer children than that.
            Select(frm, "D");
            IToDoItem added = api.AddItem(a);
            // Plugin node goes after B, A's only child; it is not placed by D's position among the
            // roots.
            Assert.Equal("A(B,Plugin node),C,D", Dump(Tree(frm).Nodes));
            // Changes made through the returned IToDoItem show on the same item in the tree.
            added.Title = "E";
            added.Priority = 1;
            Assert.Equal(1, Item(frm, "E").Priority);

            // While the host rebuilds its tree, selection events are held back.
            int events = 0;
            api.SelectedItemChanged += delegate { events++; };
            ((Comunicator)api).Enabled = false;
            Select(frm, "C");
            Assert.Equal(0, events);
            Assert.Same(Item(frm, "C"), api.SelectedItem);
            ((Comunicator)api).Enabled = true;
            Select(frm, "A");
            Assert.Equal(1, events);
            frm.Dispose();
        }

        [Fact]
        public void AutoBackupKeepsTheListAsOpenedWhenItIsSavedUnderTheSameName()
        {
            string dir = Ui.TempDir(), list = Write(dir, Row("A", 0));
            string opened = File.ReadAllText(list);
            frmMain frm = Start(dir, "AutoBackup.dll");
            // The list is opened after the plugin has loaded, so the backup copy holds the file as
            // it was when opened.
            Ui.Call(frm, "pLoadFile", list);
            Node(frm, "A").Text = "A changed";
            Ui.Menu(frm, "mnuSave");

            // The copies go to a folder named after the list with _files appended. Exactly one is
            // expected, its name ending in eight digits, an underscore, six digits and .xml.
            string[] copies = Directory.GetFiles(Path.Combine(dir, "list_files"));
            Assert.Single(copies);
            Assert.Matches(@"\d{8}_\d{6}\.xml$", copies[0]);
            Assert.Contains("<Title>A</Title>", File.ReadAllText(copies[0]));
            Assert.Contains("<Title>A changed</Title>", File.ReadAllText(list));

            // A new list has no file to copy, and saving it under another name makes no backup.
            Ui.Menu(frm, "mnuNew");
            Ui.Call(frm, "AddNode");
            Ui.FileDialog(Path.Combine(dir, "other.xml"));
            Ui.Menu(frm, "mnuSave");
            // No other_files folder means no copy was made for a list saved under a new name.
            Assert.False(Directory.Exists(Path.Combine(dir, "other_files")));
            frm.Dispose();
        }
    }
}

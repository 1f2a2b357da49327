// Example plugin for the ToDo.Plugin API: its menu items (one in each MenuType position), its bar at the
// bottom of the main window and its buttons in the details window together call every IComunicator member
// and Comunicator.LoadDataTable once. Enable it in File > Plugins... and restart ToDo.exe.
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using ToDo.Plugin;

namespace ExamplePlugin
{
    /// <summary>
    /// Each handler works through Comunicator; the menus, the bottom bar and the detail panel are
    /// built only when the overrides below are called.
    /// </summary>
    public class Plugin : PluginBase
    {
        /// <summary>
        /// Null until getAdditionalControls builds the bar, and pShowStatus checks for that, so
        /// events that fire earlier change nothing.
        /// </summary>
        private Label pStatus;

        public Plugin(IComunicator c)
            : base(c)
        {
            // All four events share one handler that differs only in the word shown first.
            c.SelectedItemChanged += delegate { pShowStatus("Selected"); };
            c.SelectedItemModified += delegate { pShowStatus("Modified"); };
            c.AfterLoad += delegate { pShowStatus("Loaded"); };
            c.AfterSave += delegate { pShowStatus("Saved"); };
        }

        public override string getPluginName()
        {
            return "Example plugin: one menu item in each menu, a bar in the main window and buttons in the details window.";
        }

        private void pShowStatus(string parWhat)
        {
            if (pStatus != null)
                pStatus.Text = parWhat + ": " + (Comunicator.SelectedItem == null ? "(nothing)" : Comunicator.SelectedItem.Title)
                    + " in " + Path.GetFileName(Comunicator.FileName);
        }

        private static System.Windows.Forms.MenuItem pMenu(string parText, EventHandler parClick)
        {
            return new System.Windows.Forms.MenuItem(parText, parClick);
        }

        private static Button pButton(string parText, EventHandler parClick)
        {
            Button b = new Button();
            b.Text = parText;
            b.AutoSize = true;
            b.Dock = DockStyle.Left;
            b.Click += parClick;
            return b;
        }

        public override ToDo.Plugin.MenuItem[] getAdditionalMenus()
        {
            // The import entry calls SendLoadCommand with no file, while the bar's Reload passes
            // the current FileName.
            return new ToDo.Plugin.MenuItem[] {
                new ToDo.Plugin.MenuItem(pMenu("Open a list (example)...", delegate { Comunicator.SendLoadCommand(); }), MenuType.ImportMenu),
                new ToDo.Plugin.MenuItem(pMenu("Titles as text (example)", ExportTitles), MenuType.ExportMenu),
                new ToDo.Plugin.MenuItem(pMenu("Add a child item (example)", AddChild), MenuType.EditMenu),
                new ToDo.Plugin.MenuItem(pMenu("Item summary (example)", ShowSummary), MenuType.ViewMenu),
                new ToDo.Plugin.MenuItem(pMenu("Remove (example)", Remove), MenuType.ContextMenu)
            };
        }

        public override Control[] getAdditionalControls()
        {
            Panel bar = new Panel();
            bar.Dock = DockStyle.Bottom;
            bar.Height = 24;
            pStatus = new Label();
            pStatus.Dock = DockStyle.Fill;
            pStatus.Name = "labExampleStatus";
            // The label is added before the buttons, so as the Fill control it takes the width the
            // left-docked buttons leave.
            bar.Controls.Add(pStatus);
            bar.Controls.Add(pButton("Reload", delegate { Comunicator.SendLoadCommand(Comunicator.FileName); }));
            bar.Controls.Add(pButton("Save", delegate { Comunicator.SendSaveCommand(); }));
            bar.Controls.Add(pButton("Flatten", Flatten));
            pStatus.Text = Comunicator.ToDoForm.Text;
            return new Control[] { bar };
        }

        public override Control[] getAdditionalDetailControls()
        {
            // The panel has a fixed 300 by 26 size and no Dock setting of its own.
            Panel pan = new Panel();
            pan.Height = 26;
            pan.Width = 300;
            pan.Controls.Add(pButton("Remove by ID", RemoveById));
            pan.Controls.Add(pButton("Add sibling", AddSibling));
            return new Control[] { pan };
        }

        /// <summary>Writes the titles, indented by level, beside the list as &lt;list&gt;.txt.</summary>
        private void ExportTitles(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            // Two spaces per level, so a row at Level 2 titled Milk is written after four spaces;
            // rows keep the table's order.
            foreach (DataRow row in Comunicator.ToDoItems.Rows)
                sb.AppendLine(new string(' ', 2 * (int)row["Level"]) + row["Title"]);
            File.WriteAllText(Comunicator.FileName + ".txt", sb.ToString());
        }

        private void AddChild(object sender, EventArgs e)
        {
            IToDoItem parent = Comunicator.SelectedItem;
            IToDoItem child = Comunicator.AddItem(parent);
            // Title and priority are copied only when there was a selected parent and AddItem
            // returned an item.
            if (child != null && parent != null)
            {
                child.Title = "Child of " + parent.Title;
                child.Priority = parent.Priority;
            }
        }

        private void ShowSummary(object sender, EventArgs e)
        {
            IToDoItem item = Comunicator.SelectedItem;
            if (item == null) return;
            IToDoItem parent = Comunicator.GetItemParent(item);
            IToDoItem[] children = Comunicator.GetItemChildren(item);
            // The lookup by the item's own Guid shows as True or False, and a null child array
            // counts as 0.
            MessageBox.Show(Comunicator.ToDoForm, string.Format("{0} (found by ID: {1})\nParent: {2}\nChildren: {3}",
                item.Title, Comunicator.GetItemByID(item.Guid) != null, parent == null ? "none" : parent.Title,
                children == null ? 0 : children.Length), "Item summary");
        }

        private void Remove(object sender, EventArgs e)
        {
            // RemoveItem's false result is what triggers the message.
            if (!Comunicator.RemoveItem(Comunicator.SelectedItem))
                MessageBox.Show(Comunicator.ToDoForm, "Only an item without children can be removed.", "Remove");
        }

        /// <summary>Puts every item at the top level: a new list, loaded again from the rows with level 0.</summary>
        private void Flatten(object sender, EventArgs e)
        {
            // The copy is taken before SendNewCommand, so the rows and their flattened levels do
            // not depend on what that command does to the current table.
            DataTable tbl = Comunicator.ToDoItems.Copy();
            foreach (DataRow row in tbl.Rows)
                row["Level"] = 0;
            Comunicator.SendNewCommand();
            Comunicator.ToDoItems = tbl;
            ((Comunicator)Comunicator).LoadDataTable(tbl);
        }

        private void AddSibling(object sender, EventArgs e)
        {
            if (Comunicator.SelectedItem == null) return;
            IToDoItem parent = Comunicator.GetItemParent(Comunicator.SelectedItem);
            // A top-level item has no parent, so Guid.Empty is passed in place of a parent's Guid.
            Comunicator.AddItem(parent == null ? Guid.Empty : parent.Guid);
        }

        private void RemoveById(object sender, EventArgs e)
        {
            if (Comunicator.SelectedItem == null) return;
            // Unlike Remove, the result of the Guid overload is ignored, so a refused removal is
            // silent.
            Comunicator.RemoveItem(Comunicator.SelectedItem.Guid);
        }
    }
}

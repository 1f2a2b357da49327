/*
 * Lists the unfinished items of a tree whose deadline is today or earlier, soonest first. Setting
 * Tree walks every node through pCollect, sorts what it gathered by deadline and rebuilds the
 * list. Each row gets the item's title, deadline and colour, and keeps the item in its Tag. The
 * list is filled only when Tree is set, so later changes to the tree show up only after setting it
 * again.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace ToDo
{
    /// <summary>
    /// Stuff to do: the items of Tree not done whose deadline is set and falls today or earlier,
    /// soonest first, in their priority colour.
    /// </summary>
    public class frmImminent : Form
    {
        private ListView lstItems;
        private ColumnHeader colTitle;
        private ColumnHeader colDueTo;
        protected TreeView pTree;

        public frmImminent()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The tree whose items are listed; setting it fills the list.
        /// </summary>
        public TreeView Tree
        {
            get { return pTree; }
            set
            {
                pTree = value;
                ArrayList items = new ArrayList();
                // Midnight tomorrow is the bound, so an item due at 23:30 today is kept and one
                // due at 00:00 tomorrow is not.
                pCollect(pTree.Nodes, items, DateTime.Today.AddDays(1));
                items.Sort(new DueToComparer());

                this.lstItems.Items.Clear();
                foreach (ToDoItem tdi in items)
                {
                    ListViewItem li = new ListViewItem(tdi.Title);
                    li.SubItems.Add(tdi.DueTo.ToString("g"));
                    li.ForeColor = tdi.GetColor();
                    li.Tag = tdi;
                    this.lstItems.Items.Add(li);
                }
            }
        }

        protected void pCollect(TreeNodeCollection parNodes, ArrayList parItems, DateTime parBefore)
        {
            foreach (TreeNode n in parNodes)
            {
                ToDoItem tdi = (ToDoItem)n.Tag;
                // MinValue means no deadline.
                if (!n.Checked && tdi.DueTo > DateTime.MinValue && tdi.DueTo < parBefore)
                    parItems.Add(tdi);
                // Done nodes are searched too, so their open children still appear.
                this.pCollect(n.Nodes, parItems, parBefore);
            }
        }

        private class DueToComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                return ((ToDoItem)x).DueTo.CompareTo(((ToDoItem)y).DueTo);
            }
        }

        private void InitializeComponent()
        {
            this.lstItems = new ListView();
            this.colTitle = new ColumnHeader();
            this.colDueTo = new ColumnHeader();
            this.SuspendLayout();

            this.colTitle.Text = "Title";
            this.colTitle.Width = 200;
            this.colDueTo.Text = "Deadline";
            this.colDueTo.Width = 120;

            this.lstItems.Columns.AddRange(new ColumnHeader[] { this.colTitle, this.colDueTo });
            this.lstItems.Dock = DockStyle.Fill;
            this.lstItems.FullRowSelect = true;
            this.lstItems.Name = "lstItems";
            this.lstItems.View = View.Details;

            this.ClientSize = new Size(340, 220);
            this.Controls.Add(this.lstItems);
            this.Font = new Font("Tahoma", 8.25F);
            this.Name = "frmImminent";
            this.ShowInTaskbar = false;
            this.Text = "Stuff to do";
            this.ResumeLayout(false);
        }
    }
}

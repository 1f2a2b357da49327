using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Windows.Forms;

namespace ToDo.Tests
{
    /// <summary>List files for the tests, and a main window that has opened one.</summary>
    internal static class Lists
    {
        public const string NoDate = "0001-01-01T00:00:00";

        /// <summary>One row of a list file as the program writes it.</summary>
        public static string Row(string parTitle, int parLevel, int parPri = 3, bool parDone = false, bool parExpanded = true,
            string parDue = NoDate, string parDetails = "", int parId = 0, Guid? parGuid = null)
        {
            return "<todo><Title>" + SecurityElement.Escape(parTitle) + "</Title><ExtendedText /><DueTo>" + parDue + "</DueTo><Priority>" + parPri
                + "</Priority><Level>" + parLevel + "</Level><Checked>" + (parDone ? "true" : "false") + "</Checked><Expanded>" + (parExpanded ? "true" : "false")
                + "</Expanded><SimpleExtendedText>" + SecurityElement.Escape(parDetails) + "</SimpleExtendedText>"
                + (parId != 0 ? "<ID>" + parId + "</ID>" : "") + (parGuid != null ? "<Guid>" + parGuid + "</Guid>" : "") + "</todo>";
        }

        public static string Write(string parDir, params string[] parRows)
        {
            string path = Path.Combine(parDir, "list.xml");
            File.WriteAllText(path, "<?xml version=\"1.0\" standalone=\"yes\"?><todolist>" + string.Concat(parRows) + "</todolist>");
            return path;
        }

        /// <summary>A shown main window (safe start, its settings in a temporary folder) that has opened a list of parRows.</summary>
        public static frmMain Open(params string[] parRows)
        {
            string dir = Ui.TempDir();
            frmMain frm = StartTests.NewMain(dir, true);
            frm.Show();
            Ui.Call(frm, "pLoadFile", Write(dir, parRows));
            return frm;
        }

        public static TreeView Tree(frmMain parFrm)
        {
            return Ui.Get<TreeView>(parFrm, "treeToDo");
        }

        /// <summary>The tree's shape, e.g. "A(B,C),D".</summary>
        public static string Dump(TreeNodeCollection parNodes)
        {
            return string.Join(",", parNodes.Cast<TreeNode>().Select(n => n.Text + (n.Nodes.Count > 0 ? "(" + Dump(n.Nodes) + ")" : "")));
        }

        public static TreeNode Node(frmMain parFrm, string parTitle)
        {
            return Find(Tree(parFrm).Nodes, parTitle);
        }

        private static TreeNode Find(TreeNodeCollection parNodes, string parTitle)
        {
            foreach (TreeNode n in parNodes)
            {
                if (n.Text == parTitle) return n;
                TreeNode x = Find(n.Nodes, parTitle);
                if (x != null) return x;
            }
            return null;
        }

        public static ToDoItem Item(frmMain parFrm, string parTitle)
        {
            return (ToDoItem)Node(parFrm, parTitle).Tag;
        }

        /// <summary>Selects the item titled parTitle, as a click does.</summary>
        public static TreeNode Select(frmMain parFrm, string parTitle)
        {
            TreeNode n = Node(parFrm, parTitle);
            Tree(parFrm).SelectedNode = n;
            return n;
        }

        /// <summary>A key (xdotool's name) pressed in the tree with Ctrl held, on the X display as the user presses it.</summary>
        public static void CtrlKey(frmMain parFrm, string parKey)
        {
            Tree(parFrm).Focus();
            Ui.Press(parFrm, "ctrl+" + parKey);
        }
    }
}

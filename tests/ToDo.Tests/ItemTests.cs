/*
 * Drives frmMain through its menus, keys, toolbar and event handlers on small lists built from
 * rows of title and level. Dump writes children in parentheses after their parent, so A(B,C) is A
 * with children B and C.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static ToDo.Tests.Lists;

namespace ToDo.Tests
{
    /// <summary>Add, edit, delete, move, priorities and the done mark.</summary>
    public class ItemTests
    {
        /// <summary>Types parText into the running label edit and ends it, as Enter does.</summary>
        private static void TypeTitle(frmMain parFrm, string parText)
        {
            // Needs a label edit already running; the edit box is the TextBox the tree hosts, and
            // EndEdit(false) commits rather than cancels.
            TreeNode n = Tree(parFrm).SelectedNode;
            Assert.True(n.IsEditing);
            Tree(parFrm).Controls.OfType<TextBox>().First().Text = parText;
            n.EndEdit(false);
        }

        [Fact]
        public void ItemsAreAddedRetitledAndDeletedAfterAsking()
        {
            // Level 1 under a level 0 row makes B a child of A.
            frmMain frm = Open(Row("A", 0), Row("B", 1));
            Select(frm, "B");
            // Adding with B selected puts the new item right after B and opens its title for
            // editing.
            Ui.Menu(frm, "mnuAddNew");
            TypeTitle(frm, "C");
            Assert.Equal("A(B,C)", Dump(Tree(frm).Nodes));

            Ui.Menu(frm, "mnuEdit");
            TypeTitle(frm, "C2");
            // A double-click starts the same edit, and the title reaches both the item and its
            // data row.
            Ui.Call(frm, "treeToDo_DoubleClick", frm, EventArgs.Empty);
            TypeTitle(frm, "C3");
            Assert.Equal("C3", Item(frm, "C3").Title);
            Assert.Equal("C3", Item(frm, "C3").Row["Title"]);

            // After mnuSwiWarnDelete, deleting asks first; Answer sets the reply before the
            // question comes: No keeps C3, Yes deletes it.
            Ui.Menu(frm, "mnuSwiWarnDelete");
            Ui.Answer("No");
            Ui.Menu(frm, "mnuDelete");
            Assert.Equal("A(B,C3)", Dump(Tree(frm).Nodes));
            Ui.Answer("Yes");
            Ui.Menu(frm, "popDelete");
            Assert.Equal("A(B)", Dump(Tree(frm).Nodes));
            frm.Dispose();
        }

        [Fact]
        public void ItemsMoveByKeysToolbarAndDragAndDrop()
        {
            frmMain frm = Open(Row("A", 0), Row("B", 1), Row("C", 1), Row("D", 0));
            Select(frm, "C");
            // Up swaps C with B, Left lifts C out to follow its parent, and Right makes it the
            // last child of the sibling before it.
            CtrlKey(frm, "Up");
            Assert.Equal("A(C,B),D", Dump(Tree(frm).Nodes));
            CtrlKey(frm, "Down");
            CtrlKey(frm, "Left");
            Assert.Equal("A(B),C,D", Dump(Tree(frm).Nodes));
            CtrlKey(frm, "Right");
            Assert.Equal("A(B,C),D", Dump(Tree(frm).Nodes));
            Assert.Same(Node(frm, "C"), Tree(frm).SelectedNode);

            Select(frm, "D");
            Ui.Call(frm, "toolBar1_ButtonDown", frm, new ButtonEventArgs(new ToolBarButton { Img = 12 }));
            Assert.Equal("A(B,C,D)", Dump(Tree(frm).Nodes));

            // Dropping D on B puts it in front of B.
            TreeNode b = Node(frm, "B");
            // The drop point lies just inside B's bounds and is turned into screen coordinates,
            // which DragEventArgs carries.
            Point at = Tree(frm).PointToScreen(new Point(b.Bounds.X + 2, b.Bounds.Y + 2));
            var data = new DataObject(Node(frm, "D"));
            Ui.Call(frm, "treeToDo_DragDrop", frm, new DragEventArgs(data, 0, at.X, at.Y, DragDropEffects.Move, DragDropEffects.Move));
            Assert.Equal("A(D,B,C)", Dump(Tree(frm).Nodes));

            // A node is never moved into its own subtree.
            Ui.Call(frm, "pMoveRelative", Node(frm, "A"), Node(frm, "C"), 0);
            Assert.Equal("A(D,B,C)", Dump(Tree(frm).Nodes));
            frm.Dispose();
        }

        [Fact]
        public void PrioritiesComeFromMenusKeysAndTheContextMenuWithinZeroToFive()
        {
            frmMain frm = Open(Row("A", 0, parDone: true));
            ToDoItem a = Item(frm, "A");
            Select(frm, "A");
            // Setting a priority also clears the done mark; priority 0 shows dark red.
            Ui.Menu(frm, "mnuPri0");
            Assert.Equal(0, a.Priority);
            Assert.False(a.Node.Checked);
            Assert.Equal(Color.DarkRed, a.Node.ForeColor);

            // Zero is the top: both ways of raising it stay at 0, and Ctrl+minus lowers it to 1.
            Ui.Menu(frm, "mnuIncPri");
            CtrlKey(frm, "plus");
            Assert.Equal(0, a.Priority);
            CtrlKey(frm, "minus");
            Assert.Equal(1, a.Priority);

            // The context menu holds a copy of Priority level.
            MenuItem pop = Ui.Get<ContextMenu>(frm, "cmToDo").MenuItems.Cast<MenuItem>().First(m => m.Text == "Priority level");
            pop.MenuItems.Cast<MenuItem>().First(m => m.Text == "5 - Lowest").PerformClick();
            // After 5 is picked in the context menu, lowering stays at 5.
            Ui.Menu(frm, "mnuDecPri");
            Assert.Equal(5, a.Priority);
            Assert.Equal(Color.RoyalBlue, a.Node.ForeColor);

            // mnuSwiPri switches the priority colours off to black and back on.
            Ui.Menu(frm, "mnuSwiPri");
            Assert.Equal(Color.Black, a.Node.ForeColor);
            Ui.Menu(frm, "mnuSwiPri");
            Assert.Equal(Color.RoyalBlue, a.Node.ForeColor);

            Ui.Menu(frm, "mnuPriDone");
            Assert.True(a.Node.Checked);
            frm.Dispose();
        }

        [Fact]
        public void TheDoneMarkGreysAndStrikesAndUncheckingRestores()
        {
            frmMain frm = Open(Row("A", 0, parPri: 2));
            TreeNode a = Node(frm, "A");
            a.Checked = true;
            // Priority 2 shows orange; done turns it grey with strikeout.
            Assert.Equal(Color.Gray, a.ForeColor);
            Assert.True(a.NodeFont.Strikeout);
            a.Checked = false;
            Assert.Equal(Color.Orange, a.ForeColor);
            Assert.False(a.NodeFont.Strikeout);
            frm.Dispose();
        }
    }
}

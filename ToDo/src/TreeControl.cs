/*
 * A TreeView that turns on double buffering and all painting in WM_PAINT, with an OnPaint override
 * that draws nothing.
 */
using System.Windows.Forms;

namespace ToDo {
    public class TreeControl: TreeView {

        public TreeControl() {
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        }

        protected override void OnPaint(PaintEventArgs e) {
            
            // Nothing here!

        }


    }
}

using System;
using System.Drawing;
using System.Windows.Forms;

namespace ToDo {
    /// <summary>
    /// Plain data for one toolbar slot; Area holds the hit-test and drawing rectangle, and Hover
    /// and Pressed track mouse state.
    /// </summary>
    public class ToolBarButton {
        public bool SwiA = false;
        public int Img;
        public string Des;
        public bool SwiSep;
        public bool Hover;
        public bool Pressed;
        public Rectangle Area;
        public ToolBarButton() {


        }
    }

    /// <summary>
    /// Handler of the toolbar's ButtonDown and ButtonHover events
    /// </summary>
    public delegate void ButtonDownEventHandler(object sender, ButtonEventArgs e);

    /// <summary>
    /// Event args for the button event
    /// </summary>
    public class ButtonEventArgs : EventArgs
    {
        /// <summary>
        /// Toolbarbutton clicked
        /// </summary>
        public ToolBarButton Button;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="b">Toolbarbutton to add args to</param>
        /// <see cref="ButtonEventArgs"/> class
        /// <seealso cref="Button"/> class
        public ButtonEventArgs(ToolBarButton b){
            Button=b;
        }
    }

    
    /// <summary>
    /// Untyped list underneath, so anything added through the base Add makes the typed indexer
    /// throw on cast.
    /// </summary>
    public class ToolBarButtonCollection : System.Collections.ArrayList
    {
        /// <summary>
        /// This member hides ArrayList.this.
        /// </summary>
        public new ToolBarButton this[int index] {
            // Read-only: the new indexer hides the base setter only when accessed through this
            // type.
            get {
                return (ToolBarButton)(base[index]);
            }
        }

        /// <summary>See <see cref="System.Collections.ArrayList.Add"/>.</summary>
        public ToolBarButton Add(int Img, string Des) {
            ToolBarButton b = new ToolBarButton();
            b.Des = Des;
            b.Img = Img;
            base.Add (b);
            return b;
        }

        /// <summary>
        /// A separator carries no image or description; SwiSep marks it for drawing and to be
        /// skipped as a button.
        /// </summary>
        public ToolBarButton AddSep() {
            ToolBarButton b = new ToolBarButton();
            b.SwiSep = true;
            base.Add (b);
            return b;
        }
    }
}

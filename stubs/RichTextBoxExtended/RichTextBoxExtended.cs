// STAND-IN for the RichTextBoxExtended control (outside code that no registry serves).
// It holds only the members ToDo.exe calls: a UserControl with a docked RichTextBox exposed as
// RichTextBox, DetectURLs passed on to that box, and the toolbar flags, StampAction and StampColor
// kept as plain settable properties (this stand-in draws no toolbar).
using System.Drawing;
using System.Windows.Forms;

namespace RichTextBoxExtended
{
    public enum StampActions { EditedBy }

    public class RichTextBoxExtended : UserControl
    {
        private readonly RichTextBox pBox = new RichTextBox();

        public RichTextBoxExtended()
        {
            pBox.Dock = DockStyle.Fill;
            Controls.Add(pBox);
        }

        public RichTextBox RichTextBox { get { return pBox; } }

        public bool DetectURLs
        {
            get { return pBox.DetectUrls; }
            set { pBox.DetectUrls = value; }
        }

        public bool ShowBold { get; set; }
        public bool ShowCenterJustify { get; set; }
        public bool ShowColors { get; set; }
        public bool ShowFont { get; set; }
        public bool ShowFontSize { get; set; }
        public bool ShowItalic { get; set; }
        public bool ShowLeftJustify { get; set; }
        public bool ShowOpen { get; set; }
        public bool ShowRedo { get; set; }
        public bool ShowRightJustify { get; set; }
        public bool ShowSave { get; set; }
        public bool ShowStamp { get; set; }
        public bool ShowStrikeout { get; set; }
        public bool ShowUnderline { get; set; }
        public bool ShowUndo { get; set; }
        public StampActions StampAction { get; set; }
        public Color StampColor { get; set; }
    }
}

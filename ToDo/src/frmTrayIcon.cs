/*
 * Lists one entry per image of the main form's icon list, preselects the current tray icon and, on
 * OK, hands the chosen index back to the main form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ToDo
{
    /// <summary>
    /// Picks the tray icon among the main form's ilIcons images.
    /// </summary>
    public class frmTrayIcon : Form
    {
        private ListView lstIcons;
        private Button pulOk;
        private Button pulCancel;
        protected frmMain pParent;

        public frmTrayIcon(frmMain parParent)
        {
            InitializeComponent();
            pParent = parParent;
            this.lstIcons.SmallImageList = pParent.ilIcons;
            for (int i = 0; i < pParent.ilIcons.Images.Count; i++)
                this.lstIcons.Items.Add(new ListViewItem("Icon " + (i + 1), i));

            int sel = pParent.GetNotifyIcon();
            // An index past the end selects nothing.
            if (sel < this.lstIcons.Items.Count)
                this.lstIcons.Items[sel].Selected = true;
            this.TopMost = pParent.TopMost;
        }

        private void pulOk_Click(object sender, EventArgs e)
        {
            // With nothing selected the tray icon stays as it was.
            if (this.lstIcons.SelectedIndices.Count > 0)
                pParent.SetNotifyIcon(this.lstIcons.SelectedIndices[0]);
        }

        private void InitializeComponent()
        {
            this.lstIcons = new ListView();
            this.pulOk = new Button();
            this.pulCancel = new Button();
            this.SuspendLayout();

            this.lstIcons.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lstIcons.HideSelection = false;
            this.lstIcons.Location = new Point(8, 8);
            this.lstIcons.MultiSelect = false;
            this.lstIcons.Name = "lstIcons";
            this.lstIcons.Size = new Size(224, 96);
            this.lstIcons.View = View.SmallIcon;

            this.pulOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.pulOk.DialogResult = DialogResult.OK;
            this.pulOk.Location = new Point(84, 112);
            this.pulOk.Name = "pulOk";
            this.pulOk.Size = new Size(72, 22);
            this.pulOk.Text = "OK";
            this.pulOk.Click += new EventHandler(this.pulOk_Click);

            this.pulCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.pulCancel.DialogResult = DialogResult.Cancel;
            this.pulCancel.Location = new Point(160, 112);
            this.pulCancel.Name = "pulCancel";
            this.pulCancel.Size = new Size(72, 22);
            this.pulCancel.Text = "Cancel";

            this.AcceptButton = this.pulOk;
            this.CancelButton = this.pulCancel;
            this.ClientSize = new Size(240, 142);
            this.Controls.Add(this.lstIcons);
            this.Controls.Add(this.pulOk);
            this.Controls.Add(this.pulCancel);
            this.Font = new Font("Tahoma", 8.25F);
            this.Name = "frmTrayIcon";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Tray Icon";
            this.ResumeLayout(false);
        }
    }
}

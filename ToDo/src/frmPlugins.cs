/*
 * Shows the plugin rows as a checked list and, on OK, copies the checks back into the rows'
 * enabled column by position.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace ToDo
{
    /// <summary>
    /// Lists the plugin DLLs with their enabled flags. OK writes the flags back into the rows;
    /// they are saved with the settings and take effect at the next start.
    /// </summary>
    public class frmPlugins : Form
    {
        private CheckedListBox lstPlugins;
        private Label labInfo;
        private Button pulOk;
        private Button pulCancel;

        public frmPlugins()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the rows of parPlugins (filename, enabled) modally.
        /// </summary>
        public void Apri(DataTable parPlugins, bool parTopMost)
        {
            this.lstPlugins.Items.Clear();
            // Items are added in row order, so item i stands for row i when the flags are written
            // back.
            foreach (DataRow row in parPlugins.Rows)
                this.lstPlugins.Items.Add(row["filename"].ToString(), Utility.OtB(row["enabled"]));

            this.TopMost = parTopMost;
            // Cancel or closing the box leaves the table unchanged.
            if (this.ShowDialog() == DialogResult.OK)
            {
                for (int i = 0; i < parPlugins.Rows.Count; i++)
                    parPlugins.Rows[i]["enabled"] = this.lstPlugins.GetItemChecked(i);
            }
        }

        private void InitializeComponent()
        {
            this.lstPlugins = new CheckedListBox();
            this.labInfo = new Label();
            this.pulOk = new Button();
            this.pulCancel = new Button();
            this.SuspendLayout();

            this.labInfo.Location = new Point(8, 8);
            this.labInfo.Name = "labInfo";
            this.labInfo.Size = new Size(304, 18);
            this.labInfo.Text = "Enabled plugins are loaded at the next start.";

            this.lstPlugins.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lstPlugins.CheckOnClick = true;
            this.lstPlugins.Location = new Point(8, 28);
            this.lstPlugins.Name = "lstPlugins";
            this.lstPlugins.Size = new Size(304, 124);

            this.pulOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.pulOk.DialogResult = DialogResult.OK;
            this.pulOk.Location = new Point(164, 160);
            this.pulOk.Name = "pulOk";
            this.pulOk.Size = new Size(72, 22);
            this.pulOk.Text = "OK";

            this.pulCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.pulCancel.DialogResult = DialogResult.Cancel;
            this.pulCancel.Location = new Point(240, 160);
            this.pulCancel.Name = "pulCancel";
            this.pulCancel.Size = new Size(72, 22);
            this.pulCancel.Text = "Cancel";

            this.AcceptButton = this.pulOk;
            this.CancelButton = this.pulCancel;
            this.ClientSize = new Size(320, 190);
            this.Controls.Add(this.labInfo);
            this.Controls.Add(this.lstPlugins);
            this.Controls.Add(this.pulOk);
            this.Controls.Add(this.pulCancel);
            this.Font = new Font("Tahoma", 8.25F);
            this.Name = "frmPlugins";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Plugins";
            this.ResumeLayout(false);
        }
    }
}

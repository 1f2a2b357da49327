/*
 * Shows the program title and the version from Application.ProductVersion in a fixed dialog; its
 * one OK button is both the accept and the cancel button, so Enter and Esc each close it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ToDo
{
    /// <summary>
    /// About box: the program's title and version, and an OK button.
    /// </summary>
    public class frmAbout : Form
    {
        private Label labTitle;
        private Label labVersion;
        private Button pulOk;

        public frmAbout()
        {
            InitializeComponent();
            this.labTitle.Text = "garlevan's ToDo";
            this.labVersion.Text = "Version " + Application.ProductVersion;
        }

        private void InitializeComponent()
        {
            this.labTitle = new Label();
            this.labVersion = new Label();
            this.pulOk = new Button();
            this.SuspendLayout();

            this.labTitle.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.labTitle.Location = new Point(12, 12);
            this.labTitle.Name = "labTitle";
            this.labTitle.Size = new Size(256, 24);

            this.labVersion.Location = new Point(12, 42);
            this.labVersion.Name = "labVersion";
            this.labVersion.Size = new Size(256, 18);

            this.pulOk.DialogResult = DialogResult.OK;
            this.pulOk.Location = new Point(196, 72);
            this.pulOk.Name = "pulOk";
            this.pulOk.Size = new Size(72, 22);
            this.pulOk.Text = "OK";

            this.AcceptButton = this.pulOk;
            this.CancelButton = this.pulOk;
            this.ClientSize = new Size(280, 106);
            this.Controls.Add(this.labTitle);
            this.Controls.Add(this.labVersion);
            this.Controls.Add(this.pulOk);
            this.Font = new Font("Tahoma", 8.25F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAbout";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "About";
            this.ResumeLayout(false);
        }
    }
}

/*
 * Shows a modal dialog with an error text, takes optional extra input from the user and posts it
 * all as a URL-encoded form to the configured address. The constructor builds the controls from
 * designer resources and then replaces their texts with localized strings. SetError must run
 * before the dialog is shown, because it fills the error box, the title and the program name that
 * the send uses. Clicking send disables both buttons, posts on the UI thread and then closes the
 * dialog, while the other button only closes it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Web;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Net;

namespace garlevan.ErrRep
{
	/// <summary>
	/// Descrizione di base per frmError.
	/// </summary>
	internal class frmError : System.Windows.Forms.Form
	{
        #region Private Data
        
		private System.Windows.Forms.Label labEmail;
		private System.Windows.Forms.Label labDesc;
		private System.Windows.Forms.TextBox txName;
		private System.Windows.Forms.TextBox txError;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label labTitle;
		private System.Windows.Forms.TextBox txCustom;
		private System.Windows.Forms.Button cmdSend;
		private System.Windows.Forms.Label labLongDesc;
		private System.Windows.Forms.Button cmdClose;

        /// <summary>
        /// Target URL of the POST, passed unchanged to WebRequest.Create, so its scheme decides
        /// which kind of request is made.
        /// </summary>
        protected string pAddress;
        /// <summary>
        /// Stays null until SetError runs, and is then sent as the program field.
        /// </summary>
        protected string pProgram;

        /// <summary>
        /// Localized texts come from the "lang" resources embedded in this assembly, for the
        /// current UI culture.
        /// </summary>
        protected ResourceManager pRes = new ResourceManager("garlevan.ErrRep.lang", System.Reflection.Assembly.GetExecutingAssembly());

        #endregion
        
        #region Constructors

		public frmError( string parAddress )
		{
			//
			// Necessario per il supporto di Progettazione Windows Form
			//
			InitializeComponent();

			pAddress = parAddress;

			// These run after InitializeComponent so the localized strings replace the texts the
			// designer loaded.
			labDesc.Text = pRes.GetString("PleaseDescribe");
			labLongDesc.Text = pRes.GetString("ErrorIntro");
			labEmail.Text = pRes.GetString("EmailOptional");
			cmdClose.Text = pRes.GetString("DontSendReport");
			cmdSend.Text = pRes.GetString("SendReport");
		}

		#endregion

        #region Public Methods
        /// <summary>
        /// The Report method in ErrorReporter calls this right after constructing the form and
        /// before ShowDialog.
        /// </summary>
        public void SetError( string parProgram, string parException )
		{
			pProgram = parProgram;
			txError.Text = parException;
			// The GeneralError resource is a format string whose {0} receives the program name.
			// The same text is also used as the window caption.
			labTitle.Text = string.Format( pRes.GetString("GeneralError"), parProgram );
			this.Text = labTitle.Text;
		}

        #endregion

        #region Windows Forms Designer Generated Code

		/// <summary>
		/// Metodo necessario per il supporto di Progettazione - non modificare
		/// il contenuto del metodo con l'editor di codice.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmError));
			this.cmdClose = new System.Windows.Forms.Button();
			this.labLongDesc = new System.Windows.Forms.Label();
			this.cmdSend = new System.Windows.Forms.Button();
			this.txCustom = new System.Windows.Forms.TextBox();
			this.labTitle = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.txError = new System.Windows.Forms.TextBox();
			this.txName = new System.Windows.Forms.TextBox();
			this.labDesc = new System.Windows.Forms.Label();
			this.labEmail = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// cmdClose
			// 
			this.cmdClose.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdClose.Anchor")));
			this.cmdClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdClose.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdClose.Dock")));
			this.cmdClose.Enabled = ((bool)(resources.GetObject("cmdClose.Enabled")));
			this.cmdClose.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdClose.FlatStyle")));
			this.cmdClose.Image = ((System.Drawing.Image)(resources.GetObject("cmdClose.Image")));
			this.cmdClose.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdClose.ImageAlign")));
			this.cmdClose.ImageIndex = ((int)(resources.GetObject("cmdClose.ImageIndex")));
			this.cmdClose.ImageList = null;
			this.cmdClose.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdClose.ImeMode")));
			this.cmdClose.Location = ((System.Drawing.Point)(resources.GetObject("cmdClose.Location")));
			this.cmdClose.Name = "cmdClose";
			this.cmdClose.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdClose.RightToLeft")));
			this.cmdClose.Size = ((System.Drawing.Size)(resources.GetObject("cmdClose.Size")));
			this.cmdClose.TabIndex = ((int)(resources.GetObject("cmdClose.TabIndex")));
			this.cmdClose.Text = resources.GetString("cmdClose.Text");
			this.cmdClose.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdClose.TextAlign")));
			this.cmdClose.Visible = ((bool)(resources.GetObject("cmdClose.Visible")));
			this.cmdClose.Click += new System.EventHandler(this.CmdCloseClick);
			// 
			// labLongDesc
			// 
			this.labLongDesc.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labLongDesc.Anchor")));
			this.labLongDesc.AutoSize = ((bool)(resources.GetObject("labLongDesc.AutoSize")));
			this.labLongDesc.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labLongDesc.Dock")));
			this.labLongDesc.Enabled = ((bool)(resources.GetObject("labLongDesc.Enabled")));
			this.labLongDesc.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.labLongDesc.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labLongDesc.ImageAlign")));
			this.labLongDesc.ImageIndex = ((int)(resources.GetObject("labLongDesc.ImageIndex")));
			this.labLongDesc.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labLongDesc.ImeMode")));
			this.labLongDesc.Location = ((System.Drawing.Point)(resources.GetObject("labLongDesc.Location")));
			this.labLongDesc.Name = "labLongDesc";
			this.labLongDesc.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labLongDesc.RightToLeft")));
			this.labLongDesc.Size = ((System.Drawing.Size)(resources.GetObject("labLongDesc.Size")));
			this.labLongDesc.TabIndex = ((int)(resources.GetObject("labLongDesc.TabIndex")));
			this.labLongDesc.Text = resources.GetString("labLongDesc.Text");
			this.labLongDesc.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labLongDesc.TextAlign")));
			this.labLongDesc.Visible = ((bool)(resources.GetObject("labLongDesc.Visible")));
			// 
			// cmdSend
			// 
			this.cmdSend.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdSend.Anchor")));
			this.cmdSend.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.cmdSend.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdSend.Dock")));
			this.cmdSend.Enabled = ((bool)(resources.GetObject("cmdSend.Enabled")));
			this.cmdSend.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdSend.FlatStyle")));
			this.cmdSend.Image = ((System.Drawing.Image)(resources.GetObject("cmdSend.Image")));
			this.cmdSend.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSend.ImageAlign")));
			this.cmdSend.ImageIndex = ((int)(resources.GetObject("cmdSend.ImageIndex")));
			this.cmdSend.ImageList = null;
			this.cmdSend.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdSend.ImeMode")));
			this.cmdSend.Location = ((System.Drawing.Point)(resources.GetObject("cmdSend.Location")));
			this.cmdSend.Name = "cmdSend";
			this.cmdSend.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdSend.RightToLeft")));
			this.cmdSend.Size = ((System.Drawing.Size)(resources.GetObject("cmdSend.Size")));
			this.cmdSend.TabIndex = ((int)(resources.GetObject("cmdSend.TabIndex")));
			this.cmdSend.Text = resources.GetString("cmdSend.Text");
			this.cmdSend.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdSend.TextAlign")));
			this.cmdSend.Visible = ((bool)(resources.GetObject("cmdSend.Visible")));
			this.cmdSend.Click += new System.EventHandler(this.CmdSendClick);
			// 
			// txCustom
			// 
			this.txCustom.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txCustom.Anchor")));
			this.txCustom.AutoSize = ((bool)(resources.GetObject("txCustom.AutoSize")));
			this.txCustom.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txCustom.Dock")));
			this.txCustom.Enabled = ((bool)(resources.GetObject("txCustom.Enabled")));
			this.txCustom.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txCustom.ImeMode")));
			this.txCustom.Location = ((System.Drawing.Point)(resources.GetObject("txCustom.Location")));
			this.txCustom.MaxLength = ((int)(resources.GetObject("txCustom.MaxLength")));
			this.txCustom.Multiline = ((bool)(resources.GetObject("txCustom.Multiline")));
			this.txCustom.Name = "txCustom";
			this.txCustom.PasswordChar = ((char)(resources.GetObject("txCustom.PasswordChar")));
			this.txCustom.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txCustom.RightToLeft")));
			this.txCustom.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txCustom.ScrollBars")));
			this.txCustom.Size = ((System.Drawing.Size)(resources.GetObject("txCustom.Size")));
			this.txCustom.TabIndex = ((int)(resources.GetObject("txCustom.TabIndex")));
			this.txCustom.Text = resources.GetString("txCustom.Text");
			this.txCustom.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txCustom.TextAlign")));
			this.txCustom.Visible = ((bool)(resources.GetObject("txCustom.Visible")));
			this.txCustom.WordWrap = ((bool)(resources.GetObject("txCustom.WordWrap")));
			// 
			// labTitle
			// 
			this.labTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labTitle.Anchor")));
			this.labTitle.AutoSize = ((bool)(resources.GetObject("labTitle.AutoSize")));
			this.labTitle.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labTitle.Dock")));
			this.labTitle.Enabled = ((bool)(resources.GetObject("labTitle.Enabled")));
			this.labTitle.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.labTitle.Font = ((System.Drawing.Font)(resources.GetObject("labTitle.Font")));
			this.labTitle.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labTitle.ImageAlign")));
			this.labTitle.ImageIndex = ((int)(resources.GetObject("labTitle.ImageIndex")));
			this.labTitle.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labTitle.ImeMode")));
			this.labTitle.Location = ((System.Drawing.Point)(resources.GetObject("labTitle.Location")));
			this.labTitle.Name = "labTitle";
			this.labTitle.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labTitle.RightToLeft")));
			this.labTitle.Size = ((System.Drawing.Size)(resources.GetObject("labTitle.Size")));
			this.labTitle.TabIndex = ((int)(resources.GetObject("labTitle.TabIndex")));
			this.labTitle.Text = resources.GetString("labTitle.Text");
			this.labTitle.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labTitle.TextAlign")));
			this.labTitle.Visible = ((bool)(resources.GetObject("labTitle.Visible")));
			// 
			// pictureBox1
			// 
			this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("pictureBox1.Anchor")));
			this.pictureBox1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("pictureBox1.Dock")));
			this.pictureBox1.Enabled = ((bool)(resources.GetObject("pictureBox1.Enabled")));
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("pictureBox1.ImeMode")));
			this.pictureBox1.Location = ((System.Drawing.Point)(resources.GetObject("pictureBox1.Location")));
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("pictureBox1.RightToLeft")));
			this.pictureBox1.Size = ((System.Drawing.Size)(resources.GetObject("pictureBox1.Size")));
			this.pictureBox1.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("pictureBox1.SizeMode")));
			this.pictureBox1.TabIndex = ((int)(resources.GetObject("pictureBox1.TabIndex")));
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Text = resources.GetString("pictureBox1.Text");
			this.pictureBox1.Visible = ((bool)(resources.GetObject("pictureBox1.Visible")));
			// 
			// txError
			// 
			this.txError.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txError.Anchor")));
			this.txError.AutoSize = ((bool)(resources.GetObject("txError.AutoSize")));
			this.txError.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txError.Dock")));
			this.txError.Enabled = ((bool)(resources.GetObject("txError.Enabled")));
			this.txError.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txError.ImeMode")));
			this.txError.Location = ((System.Drawing.Point)(resources.GetObject("txError.Location")));
			this.txError.MaxLength = ((int)(resources.GetObject("txError.MaxLength")));
			this.txError.Multiline = ((bool)(resources.GetObject("txError.Multiline")));
			this.txError.Name = "txError";
			this.txError.PasswordChar = ((char)(resources.GetObject("txError.PasswordChar")));
			this.txError.ReadOnly = true;
			this.txError.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txError.RightToLeft")));
			this.txError.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txError.ScrollBars")));
			this.txError.Size = ((System.Drawing.Size)(resources.GetObject("txError.Size")));
			this.txError.TabIndex = ((int)(resources.GetObject("txError.TabIndex")));
			this.txError.Text = resources.GetString("txError.Text");
			this.txError.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txError.TextAlign")));
			this.txError.Visible = ((bool)(resources.GetObject("txError.Visible")));
			this.txError.WordWrap = ((bool)(resources.GetObject("txError.WordWrap")));
			// 
			// txName
			// 
			this.txName.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("txName.Anchor")));
			this.txName.AutoSize = ((bool)(resources.GetObject("txName.AutoSize")));
			this.txName.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("txName.Dock")));
			this.txName.Enabled = ((bool)(resources.GetObject("txName.Enabled")));
			this.txName.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("txName.ImeMode")));
			this.txName.Location = ((System.Drawing.Point)(resources.GetObject("txName.Location")));
			this.txName.MaxLength = ((int)(resources.GetObject("txName.MaxLength")));
			this.txName.Multiline = ((bool)(resources.GetObject("txName.Multiline")));
			this.txName.Name = "txName";
			this.txName.PasswordChar = ((char)(resources.GetObject("txName.PasswordChar")));
			this.txName.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("txName.RightToLeft")));
			this.txName.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txName.ScrollBars")));
			this.txName.Size = ((System.Drawing.Size)(resources.GetObject("txName.Size")));
			this.txName.TabIndex = ((int)(resources.GetObject("txName.TabIndex")));
			this.txName.Text = resources.GetString("txName.Text");
			this.txName.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txName.TextAlign")));
			this.txName.Visible = ((bool)(resources.GetObject("txName.Visible")));
			this.txName.WordWrap = ((bool)(resources.GetObject("txName.WordWrap")));
			// 
			// labDesc
			// 
			this.labDesc.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labDesc.Anchor")));
			this.labDesc.AutoSize = ((bool)(resources.GetObject("labDesc.AutoSize")));
			this.labDesc.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labDesc.Dock")));
			this.labDesc.Enabled = ((bool)(resources.GetObject("labDesc.Enabled")));
			this.labDesc.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.labDesc.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labDesc.ImageAlign")));
			this.labDesc.ImageIndex = ((int)(resources.GetObject("labDesc.ImageIndex")));
			this.labDesc.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labDesc.ImeMode")));
			this.labDesc.Location = ((System.Drawing.Point)(resources.GetObject("labDesc.Location")));
			this.labDesc.Name = "labDesc";
			this.labDesc.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labDesc.RightToLeft")));
			this.labDesc.Size = ((System.Drawing.Size)(resources.GetObject("labDesc.Size")));
			this.labDesc.TabIndex = ((int)(resources.GetObject("labDesc.TabIndex")));
			this.labDesc.Text = resources.GetString("labDesc.Text");
			this.labDesc.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labDesc.TextAlign")));
			this.labDesc.Visible = ((bool)(resources.GetObject("labDesc.Visible")));
			// 
			// labEmail
			// 
			this.labEmail.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labEmail.Anchor")));
			this.labEmail.AutoSize = ((bool)(resources.GetObject("labEmail.AutoSize")));
			this.labEmail.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labEmail.Dock")));
			this.labEmail.Enabled = ((bool)(resources.GetObject("labEmail.Enabled")));
			this.labEmail.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.labEmail.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labEmail.ImageAlign")));
			this.labEmail.ImageIndex = ((int)(resources.GetObject("labEmail.ImageIndex")));
			this.labEmail.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labEmail.ImeMode")));
			this.labEmail.Location = ((System.Drawing.Point)(resources.GetObject("labEmail.Location")));
			this.labEmail.Name = "labEmail";
			this.labEmail.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labEmail.RightToLeft")));
			this.labEmail.Size = ((System.Drawing.Size)(resources.GetObject("labEmail.Size")));
			this.labEmail.TabIndex = ((int)(resources.GetObject("labEmail.TabIndex")));
			this.labEmail.Text = resources.GetString("labEmail.Text");
			this.labEmail.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labEmail.TextAlign")));
			this.labEmail.Visible = ((bool)(resources.GetObject("labEmail.Visible")));
			// 
			// frmError
			// 
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.txCustom);
			this.Controls.Add(this.txName);
			this.Controls.Add(this.labDesc);
			this.Controls.Add(this.labEmail);
			this.Controls.Add(this.labLongDesc);
			this.Controls.Add(this.cmdClose);
			this.Controls.Add(this.cmdSend);
			this.Controls.Add(this.txError);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.labTitle);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "frmError";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.ResumeLayout(false);
		}
		#endregion

        #region Control Event Handler

		private void CmdCloseClick(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// The dialog stays frozen while this runs, because the request is sent on the UI thread.
		/// </summary>
		private void CmdSendClick(object sender, System.EventArgs e)
		{
			// Both buttons are disabled while the request runs, so the report cannot be sent twice
			// or the dialog closed mid-send.
			cmdSend.Enabled = false;
			cmdClose.Enabled = false;
			this.Cursor = Cursors.WaitCursor;

			pSendErrorReport();
			
			// This step is reached even when the network exchange fails, since pSendErrorReport
			// catches those failures itself.
			this.Cursor = Cursors.Default;
			this.Close();
	}

        #endregion

        #region Protected Methods

		/// <summary>
		/// Field mapping: txError is sent as exception, txCustom as mail, txName as notes, pProgram
		/// as program and the OS version string as system.
		/// </summary>
		protected void pSendErrorReport()
		{
			// The placeholders are filled in argument order, and each value is URL-encoded first.
			// This keeps characters such as '&' and '=' in a stack trace from splitting fields.
			string postStr = "exception={0}&mail={1}&notes={2}&program={3}&system={4}";

			// Create a new WebRequest and an URI.
			WebRequest req = WebRequest.Create( pAddress );

			req.ContentType = "application/x-www-form-urlencoded";
			req.Method = "POST";

			// Convert string to byte array
			byte[] postData = System.Text.Encoding.UTF8.GetBytes( string.Format( postStr,
				HttpUtility.UrlEncode(txError.Text), 
				HttpUtility.UrlEncode(txCustom.Text),
				HttpUtility.UrlEncode(txName.Text),
				HttpUtility.UrlEncode(pProgram),
				HttpUtility.UrlEncode( Environment.OSVersion.ToString() )
				) );

			// This is the byte count after UTF-8 encoding, not the character count, so a non-ASCII
			// character adds more than one. It must be set before GetRequestStream is called.
			req.ContentLength = postData.Length;
			
			try
			{
				// Opening the request stream connects to the server, and the bytes written must
				// match the ContentLength set above.
				Stream streamOut = req.GetRequestStream();
				streamOut.Write( postData, 0, postData.Length );
				streamOut.Close();

                // Failures while connecting, sending or waiting for the response are caught here
                // and shown as a message. The response content is ignored and the response closed.
                req.GetResponse().Close();
			}
			catch
			{
				// The failure is only shown to the user, after which the dialog still closes and
				// this report is not sent again.
				MessageBox.Show( "Unable to comunicate with the server.", "Connection error", MessageBoxButtons.OK, MessageBoxIcon.Information );
            }
		}
        #endregion
    }
}

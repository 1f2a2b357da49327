#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using ToDo.Plugin;
using garlevan.ErrRep;

#endregion

namespace ToDo {
	public class frmProperties : System.Windows.Forms.Form
	{
        
        #region Controls

		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.DateTimePicker timMax;
		private RichTextBoxExtended.RichTextBoxExtended rtxDes;
		private System.Windows.Forms.Button pulOk;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Button pulCancel;
		private System.Windows.Forms.ComboBox RifPri;
		private System.Windows.Forms.TextBox txTitle;
		private System.Windows.Forms.DateTimePicker DatMax;
		private System.Windows.Forms.Panel panCtls;
		private System.Windows.Forms.CheckBox SwiDate;

        #endregion Controls

        #region Variables

		/// <summary>
		/// The item being edited. pulOk_Click writes its fields through this reference, so it must
		/// be set before OK is pressed.
		/// </summary>
		protected ToDoItem		pItem;
		protected frmMain	    pParent;
		/// <summary>
		/// Used only to raise OnSelectedItemModified after OK.
		/// </summary>
		protected Comunicator	pComunicator;
		/// <summary>
		/// The plugin controls added to panCtls, kept so pulOk_Click can set each Tag to true.
		/// </summary>
		protected ArrayList pControls;

		private System.ComponentModel.Container components = null;

        #endregion Variables

        #region Constructor
    
        public frmProperties(Comunicator parCom, ArrayList parPlugins)
			//
			// Required for Windows Form Designer support
			//
		{
			InitializeComponent();

            pComunicator = parCom;
            pControls = new ArrayList();
            // Plugin controls stack below the deadline row, starting 3 px under it with a 3 px gap
            // between them. SwiDate ends at 52 + 21 = 73, so the first control goes at y = 76, and
            // a 20 px high one moves the next to 99.
            int lnYOffset = SwiDate.Bottom + 3;
            panCtls.SuspendLayout();
            // A plugin may return null or an empty array, and both add nothing. Controls are
            // placed in plugin order, then array order.
            foreach (PluginBase lPlugin in parPlugins) {
                Control[] lCtrs = lPlugin.getAdditionalDetailControls();
                if (lCtrs != null && lCtrs.Length > 0) {
                    foreach (Control lCtr in lCtrs) {
                        lCtr.Location = new Point(this.SwiDate.Left, lnYOffset);
                        // False means the user has not confirmed this control's value. Only
                        // pulOk_Click sets it to true, so Cancel or closing the window leaves it
                        // false.
                        lCtr.Tag = false;
                        lnYOffset += lCtr.Size.Height + 3;
                        panCtls.Controls.Add(lCtr);
                        this.pControls.Add(lCtr);
                    }
                }
            }
            // The panel grows to hold every stacked control. With no plugin controls it ends at
            // 76.
            panCtls.Height = lnYOffset;
            panCtls.ResumeLayout(false);
		}

		#endregion Constructor

        #region Accessors

        public frmMain frmParent
		{
			get
			{
				return pParent;
			}
			set
			{
				pParent = value;
                // FrmPropertiesClosing writes the size back through frmParent, so this must be set
                // before the form closes.
                this.Size = frmParent.DetailsWndSize;
			}
		}

		public ToDoItem ToDoItem
		{
			get
			{
				return pItem;
			}

			set
			{
				pItem = value;
				
				rtxDes.RichTextBox.Rtf = pItem.ExtendedText;

				// MinValue means no deadline. Dates in 1950 or earlier also leave the checkbox
				// unchecked and the pickers at their defaults.
				if(pItem.DueTo > DateTime.MinValue)
				{
					if(pItem.DueTo.Year > 1950)
					{
						SwiDate.Checked	= true;
						DatMax.Value = pItem.DueTo;
						timMax.Value = pItem.DueTo;
					}
				}
				
				txTitle.Text = pItem.Title;
				// Priority is the list index, 0 = Critical to 5 = Lowest. A value outside -1..5
				// makes the setter throw.
				RifPri.SelectedIndex = pItem.Priority;
				// CheckedChanged only fires on an actual change, so this call syncs the pickers'
				// enabled state even when Checked stays false.
				SwiDate_CheckedChanged(null,null);
				
				this.Text = "Details - "+pItem.Title;
			}
		}

        #endregion Accessors

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// rtxDes fills whatever space the two bottom-docked panels leave, so growing panCtls in
		/// the constructor shrinks the editor instead of the window.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmProperties));
			this.SwiDate = new System.Windows.Forms.CheckBox();
			this.panCtls = new System.Windows.Forms.Panel();
			this.DatMax = new System.Windows.Forms.DateTimePicker();
			this.txTitle = new System.Windows.Forms.TextBox();
			this.RifPri = new System.Windows.Forms.ComboBox();
			this.pulCancel = new System.Windows.Forms.Button();
			this.panel2 = new System.Windows.Forms.Panel();
			this.pulOk = new System.Windows.Forms.Button();
			this.rtxDes = new RichTextBoxExtended.RichTextBoxExtended();
			this.timMax = new System.Windows.Forms.DateTimePicker();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.panCtls.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// SwiDate
			// 
			this.SwiDate.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.SwiDate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.SwiDate.Location = new System.Drawing.Point(4, 52);
			this.SwiDate.Name = "SwiDate";
			this.SwiDate.Size = new System.Drawing.Size(84, 21);
			this.SwiDate.TabIndex = 16;
			this.SwiDate.Text = "Deadline:";
			this.SwiDate.CheckedChanged += new System.EventHandler(this.SwiDate_CheckedChanged);
			// 
			// panCtls
			// 
			this.panCtls.Controls.Add(this.timMax);
			this.panCtls.Controls.Add(this.label3);
			this.panCtls.Controls.Add(this.label1);
			this.panCtls.Controls.Add(this.txTitle);
			this.panCtls.Controls.Add(this.DatMax);
			this.panCtls.Controls.Add(this.label2);
			this.panCtls.Controls.Add(this.RifPri);
			this.panCtls.Controls.Add(this.SwiDate);
			this.panCtls.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panCtls.Location = new System.Drawing.Point(0, 293);
			this.panCtls.Name = "panCtls";
			this.panCtls.Size = new System.Drawing.Size(508, 80);
			this.panCtls.TabIndex = 9;
			// 
			// DatMax
			// 
			this.DatMax.Enabled = false;
			this.DatMax.Location = new System.Drawing.Point(92, 52);
			this.DatMax.Name = "DatMax";
			this.DatMax.Size = new System.Drawing.Size(172, 21);
			this.DatMax.TabIndex = 17;
			// 
			// txTitle
			// 
			this.txTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txTitle.Location = new System.Drawing.Point(92, 4);
			this.txTitle.Name = "txTitle";
			this.txTitle.Size = new System.Drawing.Size(412, 21);
			this.txTitle.TabIndex = 13;
			this.txTitle.Text = "";
			// 
			// RifPri
			// 
			this.RifPri.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
			this.RifPri.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.RifPri.Items.AddRange(new object[] {
				"Critical",
				"Higher",
				"High",
				"Normal",
				"Low",
				"Lowest"});
			this.RifPri.Location = new System.Drawing.Point(92, 28);
			this.RifPri.Name = "RifPri";
			this.RifPri.Size = new System.Drawing.Size(172, 21);
			this.RifPri.TabIndex = 15;
			// 
			// pulCancel
			// 
			this.pulCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.pulCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.pulCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.pulCancel.Location = new System.Drawing.Point(432, 4);
			this.pulCancel.Name = "pulCancel";
			this.pulCancel.Size = new System.Drawing.Size(72, 22);
			this.pulCancel.TabIndex = 7;
			this.pulCancel.Text = " &Cancel ";
			this.pulCancel.Click += new System.EventHandler(this.pulCancel_Click);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.pulCancel);
			this.panel2.Controls.Add(this.pulOk);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 373);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(508, 28);
			this.panel2.TabIndex = 10;
			// 
			// pulOk
			// 
			this.pulOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.pulOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.pulOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.pulOk.Location = new System.Drawing.Point(356, 4);
			this.pulOk.Name = "pulOk";
			this.pulOk.Size = new System.Drawing.Size(72, 22);
			this.pulOk.TabIndex = 8;
			this.pulOk.Text = " &Ok ";
			this.pulOk.Click += new System.EventHandler(this.pulOk_Click);
			// 
			// rtxDes
			// 
			this.rtxDes.DetectURLs = true;
			this.rtxDes.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rtxDes.Location = new System.Drawing.Point(0, 0);
			this.rtxDes.Name = "rtxDes";
			this.rtxDes.ShowBold = true;
			this.rtxDes.ShowCenterJustify = true;
			this.rtxDes.ShowColors = true;
			this.rtxDes.ShowFont = true;
			this.rtxDes.ShowFontSize = true;
			this.rtxDes.ShowItalic = true;
			this.rtxDes.ShowLeftJustify = true;
			this.rtxDes.ShowOpen = false;
			this.rtxDes.ShowRedo = true;
			this.rtxDes.ShowRightJustify = true;
			this.rtxDes.ShowSave = false;
			this.rtxDes.ShowStamp = true;
			this.rtxDes.ShowStrikeout = true;
			this.rtxDes.ShowUnderline = true;
			this.rtxDes.ShowUndo = true;
			this.rtxDes.Size = new System.Drawing.Size(508, 293);
			this.rtxDes.StampAction = RichTextBoxExtended.StampActions.EditedBy;
			this.rtxDes.StampColor = System.Drawing.Color.Blue;
			this.rtxDes.TabIndex = 12;
			// 
			// timMax
			// 
			this.timMax.CustomFormat = "HH:mm";
			this.timMax.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.timMax.Location = new System.Drawing.Point(288, 52);
			this.timMax.Name = "timMax";
			this.timMax.ShowUpDown = true;
			this.timMax.Size = new System.Drawing.Size(72, 21);
			this.timMax.TabIndex = 19;
			// 
			// label1
			// 
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.Location = new System.Drawing.Point(4, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(84, 16);
			this.label1.TabIndex = 12;
			this.label1.Text = "Title:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
			this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label2.Location = new System.Drawing.Point(4, 33);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(84, 16);
			this.label2.TabIndex = 14;
			this.label2.Text = "Priority:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(264, 56);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(20, 16);
			this.label3.TabIndex = 18;
			this.label3.Text = "at:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// frmProperties
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(508, 401);
			this.Controls.Add(this.rtxDes);
			this.Controls.Add(this.panCtls);
			this.Controls.Add(this.panel2);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(392, 292);
			this.Name = "frmProperties";
			this.Text = "Properties";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FrmPropertiesClosing);
			this.Load += new System.EventHandler(this.frmProperties_Load);
			this.panCtls.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
        
        #region Events

        private void frmProperties_Load(object sender, System.EventArgs e)
        {
            // Again after Mono's auto scaling, which runs before Load and would grow the kept size;
            // Mono does not hold a size to MinimumSize itself (a size never kept is 0 x 0).
            Size lSize = this.frmParent.DetailsWndSize;
            this.Size = new Size(Math.Max(lSize.Width, this.MinimumSize.Width), Math.Max(lSize.Height, this.MinimumSize.Height));
        }

        private void button1_Click(object sender, EventArgs e)
        {
        }
        
        /// <summary>
        /// The item is not touched, so edits made in the dialog are dropped. The button's
        /// DialogResult is Cancel.
        /// </summary>
        private void pulCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		
		/// <summary>
		/// The pickers are editable only while a deadline is set. pulOk_Click ignores their values
		/// when the box is unchecked.
		/// </summary>
		private void SwiDate_CheckedChanged(object sender, System.EventArgs e)
		{
			DatMax.Enabled = SwiDate.Checked;
			timMax.Enabled = SwiDate.Checked;
		}

        /// <summary>
        /// No field is validated. The title may be empty, and the priority is whatever index the
        /// list holds.
        /// </summary>
        private void pulOk_Click(object sender, System.EventArgs e)
        {
            if (this.SwiDate.Checked == false)
            {
                pItem.DueTo = DateTime.MinValue;
            }
            else
            {
                // The day comes from DatMax and the time of day from timMax. Each picker's other
                // half is ignored.
                pItem.DueTo = new DateTime(
                    DatMax.Value.Year,  DatMax.Value.Month, DatMax.Value.Day,
                    timMax.Value.Hour, timMax.Value.Minute, timMax.Value.Second);
            }
            pItem.Title = this.txTitle.Text;
            pItem.Priority = RifPri.SelectedIndex;
            // Both the formatted RTF and its plain text are stored. The plain copy has no
            // formatting codes.
            pItem.ExtendedText = rtxDes.RichTextBox.Rtf;
            pItem.SimpleExtendedText = rtxDes.RichTextBox.Text;

            foreach (Control lCtr in pControls)
            {
                lCtr.Tag = true;
            }

            // Listeners are notified only after every field has been written and the plugin
            // controls are marked confirmed.
            pComunicator.OnSelectedItemModified();
            this.Close();
        }

        #endregion Events

        /// <summary>
        /// e.Cancel is never set, so closing always goes ahead.
        /// </summary>
        private void FrmPropertiesClosing(object sender, CancelEventArgs e)
        {
            // Closing runs for both OK and Cancel, so the size is saved either way.
            this.frmParent.DetailsWndSize = this.Size;
        }
	}
}

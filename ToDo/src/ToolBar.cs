/*
 * Draws a horizontal strip of image buttons and separators from an ImageList and turns mouse input
 * into hover and click events. OnPaint lays out each button and stores its Area, and the mouse
 * handlers hit-test against the Areas from the last paint. Moving the mouse sets each button's
 * Hover flag, mouse-down copies Hover into Pressed, and mouse-up raises ButtonDown for pressed
 * buttons and clears them. Each state change calls Invalidate so the next paint shows the new
 * images.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ToDo
{
	public class ToolBar : System.Windows.Forms.UserControl
	{
		public ToolBarButtonCollection Buttons;
		
		protected ImageList pImageList;
		protected int pImageOffset = 1;
		protected int pPadding;
		protected int pSpacing;

		public event ButtonDownEventHandler ButtonDown;
		public event ButtonDownEventHandler ButtonHover;
		public event EventHandler ButtonLeave;

		private System.ComponentModel.Container components = null;

		public ToolBar()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Double buffering, with all painting done in WM_PAINT, keeps the frequent Invalidate
			// calls from flickering, and ResizeRedraw repaints on every size change.
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			
			pPadding = pSpacing = 4;

			Buttons = new ToolBarButtonCollection();
		}

		#region Accessors
		public ImageList ImageList
		{
			get
			{
				return pImageList;
			}

			set
			{
				pImageList = value;
			}
		}
		
		public int ImageOffset
		{
			get
			{
				return pImageOffset;
			}

			set
			{
				pImageOffset = value;
			}
		}
		
		public int Padding
		{
			get
			{
				return pPadding;
			}

			set
			{
				pPadding = value;
			}
		}
		
		public int Spacing
		{
			get
			{
				return pSpacing;
			}

			set
			{
				pSpacing = value;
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

		protected override void OnMouseLeave(EventArgs e)
		{
			// This flag is set only when some button was hovered, so leaving with nothing
			// highlighted causes no repaint, cursor change or ButtonLeave.
			bool lFRestore = false;
			base.OnMouseLeave (e);

			foreach(ToolBarButton b in Buttons)
			{
				if(b.Hover)
				{
					lFRestore = true;
				}
				b.Hover = false;
			}
			
			if (lFRestore)
			{
				Invalidate();
				this.Cursor = Cursors.Default;
				if (ButtonLeave != null) ButtonLeave(this,EventArgs.Empty);
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			bool lFRestore = false;
			bool lFHover = false;
			base.OnMouseMove (e);
			
			foreach(ToolBarButton b in Buttons)
			{
				// A separator's Area is Rectangle.Empty, so it never becomes hovered.
				if (b.Area.Contains(e.X,e.Y)) 
				{
					if (!b.Hover)
					{
						lFRestore = true;
						// This is raised only on the move that enters a button, not on every move
						// inside it.
						if (ButtonHover != null) ButtonHover(this,new ButtonEventArgs(b));
					}
					b.Hover = true;
					lFHover = true;
				}
				else
				{
					if(b.Hover)
					{
						lFRestore = true;
					}
					b.Hover = false;
				}
			}
			
			if (lFRestore)
			{
				Invalidate();
				if (lFHover)
				{
					this.Cursor = Cursors.Hand;
				}
				else
				{
					this.Cursor = Cursors.Default;
					// This fires when the pointer moves off its last hovered button onto empty
					// toolbar space.
					if (ButtonLeave!=null) ButtonLeave(this,EventArgs.Empty);
				}
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);

			foreach(ToolBarButton b in Buttons)
			{
				if(b.Hover)
				{
					// Pressed comes only from Hover, so a click outside every button presses
					// nothing.
					b.Pressed = true;
				}
			}
			this.Invalidate();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);

			foreach(ToolBarButton b in Buttons)
			{
				if(b.Pressed)
				{
					b.Pressed = false;
					// This fires on release for every button pressed at mouse-down, wherever the
					// pointer now is.
					if(ButtonDown!=null) ButtonDown(this,new ButtonEventArgs(b));
				}
			}
			this.Invalidate();
		}

		/// <summary>
		/// Lays the buttons out left to right from Padding, each ImageList.ImageSize wide and
		/// Spacing apart, sets each Area and draws it: a separator as a thin vertical line, a
		/// button as its image Img, or Img + ImageOffset while hovered or pressed.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			if (pImageList == null) return;

			Size sz = pImageList.ImageSize;
			int x = pPadding;
			foreach(ToolBarButton b in Buttons)
			{
				if (b.SwiSep)
				{
					b.Area = Rectangle.Empty;
					e.Graphics.DrawLine(SystemPens.ControlDark, x, pPadding, x, pPadding + sz.Height);
					x += 1 + pSpacing;
				}
				else
				{
					b.Area = new Rectangle(x, pPadding, sz.Width, sz.Height);
					// A hovered or pressed button uses a later image slot: with Img 2 and
					// ImageOffset 1, image 3 is drawn. An index past the list's end draws nothing,
					// but the Area still takes clicks.
					int img = (b.Hover || b.Pressed) ? b.Img + pImageOffset : b.Img;
					if (img < pImageList.Images.Count)
						pImageList.Draw(e.Graphics, x, pPadding, img);
					x += sz.Width + pSpacing;
				}
			}
		}

		private void InitializeComponent()
		{
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.Name = "ToolBar";
			this.Size = new System.Drawing.Size(416, 24);
		}
		
	}
}

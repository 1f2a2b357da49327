using System;
using System.Drawing;
using System.Windows.Forms;

namespace ToDo
{
    /// <summary>
    /// Docks a window full height at the right edge of the screen's working area (the "Docked
    /// Toolbar" menu) and keeps it there while docked.
    /// </summary>
    public static class AppBar
    {
        private const int WM_SETTINGCHANGE = 0x1A;
        private const int WM_DISPLAYCHANGE = 0x7E;

        /// <summary>
        /// True while a window is docked.
        /// </summary>
        public static bool fBarRegistered = false;
        private static Rectangle pOldBounds;

        /// <summary>
        /// Docks parForm, or, when it is docked already, puts it back to the bounds it had before.
        /// </summary>
        public static void RegisterBar(Form parForm)
        {
            if (fBarRegistered)
            {
                fBarRegistered = false;
                parForm.Bounds = pOldBounds;
            }
            else
            {
                pOldBounds = parForm.Bounds;
                fBarRegistered = true;
                pDock(parForm, parForm.Width);
            }
        }

        /// <summary>
        /// Moves a docked window back to the right edge when the display or its working area
        /// changes; does nothing otherwise.
        /// </summary>
        public static void WndProc(ref Message m, IntPtr parHwnd, Size parSize)
        {
            if (fBarRegistered && (m.Msg == WM_DISPLAYCHANGE || m.Msg == WM_SETTINGCHANGE))
            {
                Form frm = Control.FromHandle(parHwnd) as Form;
                if (frm != null)
                    pDock(frm, parSize.Width);
            }
        }

        private static void pDock(Form parForm, int parWidth)
        {
            Rectangle area = Screen.FromControl(parForm).WorkingArea;
            parForm.Bounds = new Rectangle(area.Right - parWidth, area.Top, parWidth, area.Height);
        }
    }
}

/*
 * Holds one to-do entry whose title and done state live on a WinForms TreeNode, while due date,
 * priority and texts are kept in fields. Done and Node keep the flag and the node's check box in
 * step, Priority recolors the node, and SimpleExtendedText also writes to an attached DataRow.
 * Static helpers track the highest id and map priorities to colors.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using ToDo.Plugin;

namespace ToDo {
    public class ToDoItem : IToDoItem {
        public static int IdMax = 0;

        protected string pSimpleExtendedText;
        protected int pPriority;
        protected TreeNode pNode;
        /// <summary>
        /// When set, SimpleExtendedText copies its value into this row's SimpleExtendedText column;
        /// no other property writes here.
        /// </summary>
        public DataRow Row;
        protected string pExtendedText;
        protected System.DateTime pDueTo;
        protected int pId;
        protected Guid pGuid;
        protected bool pDone;

        /// <summary>
        /// Priority starts at 3, which GetColor shows as green, and Guid stays Guid.Empty until
        /// set.
        /// </summary>
        public ToDoItem(string parText) {
            DueTo = DateTime.MinValue;
            ExtendedText = "";
            pPriority = 3;
            pNode = null;
            pId = 0;
            pDone = false;
        }

        public int ID {
            set{
                pId = value;
            }
            get{
                return pId;
            }
        }

        public Guid Guid {
            set{
                pGuid = value;
            }
            get{
                return pGuid;
            }
        }
        public bool Done {
            set{
                pDone = value;
                // Mirrors the flag onto the node's check box, so Node must be assigned before Done
                // is set.
                Node.Checked = value;
            } 
            get{
                return pDone;
            }
        }

        public static void SetMaxId(int parId) {
            // Zero resets the maximum and any other value only raises it: with IdMax 5,
            // SetMaxId(3) keeps 5, SetMaxId(7) gives 7 and SetMaxId(0) gives 0.
            if(parId == 0 || parId > IdMax)
                IdMax = parId;
        }

        public string ExtendedText {
            set {
                pExtendedText = value;
            }
            get {
                return pExtendedText;
            }
        }

        public DateTime DueTo {
            set {
                pDueTo = value;
            }
            get {
                return pDueTo;
            }
        }

        public TreeNode Node {
            set {
                // Done is read from the node's check box, so assigning a node overrides any
                // earlier Done value.
                pDone = value.Checked;
                pNode = value;
            }
            get {
                return pNode;
            }
        }

        public int Priority{
            set{
                // Values outside 0 to 5 are ignored and the old priority stays; the node is
                // recolored only when Utility.SwiPri is on and a node exists.
                if(value >= 0 && value <= 5) {
                    pPriority = value;
                    if (Utility.SwiPri && Node != null)
                        Node.ForeColor = GetColor();
                }
            }
            get{
                return pPriority;
            }
        }

        public string Title {
            set {
                // The title lives only in the node's text, so Node must be set before Title is
                // used.
                Node.Text = value;
            }
            get {
                return Node.Text;
            }
        }

        public string SimpleExtendedText {
            set {
                pSimpleExtendedText = value;
                if (Row != null)
                    Row["SimpleExtendedText"] = pSimpleExtendedText;
            }
            get {
                return pSimpleExtendedText; 
            }
        }

        public Color GetColor() {
            
            // A checked node shows gray whatever its priority.
            if(Node != null && Node.Checked)
                return Color.Gray;
            
            switch (Priority) {
                case 0:
                    return Color.DarkRed;
                case 1:
                    return Color.Red;
                case 2:
                    return Color.Orange;
                case 3:
                    return Color.Green;
                case 4:
                    return Color.LightSeaGreen;
                case 5:
                    return Color.RoyalBlue;
                default:
                    return Color.Black;
            }
            
        }

        public static Color GetPrintColor(bool Checked, int Priority) {
            
            // Same mapping as GetColor but from plain values, so no tree node is needed;
            // priorities outside 0 to 5 give black.
            if(Checked)
                return Color.Gray;
                
            switch (Priority) {
                case 0:
                    return Color.DarkRed;
                case 1:
                    return Color.Red;
                case 2:
                    return Color.Orange;
                case 3:
                    return Color.Green;
                case 4:
                    return Color.LightSeaGreen;
                case 5:
                    return Color.RoyalBlue;
                default:
                    return Color.Black;
            }
            
        }
    }
}

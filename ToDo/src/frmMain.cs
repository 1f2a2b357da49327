using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Data;
using System.Runtime.InteropServices;
using ToDo.Plugin;
using MenuItem = System.Windows.Forms.MenuItem;

namespace ToDo
{
    /// <summary>
    /// Main form
    /// </summary>
    public partial class frmMain : Form
    {
        #region Members and declarations

        /// <summary>
        /// Windows message number WM_HOTKEY, which the system posts when the key combination
        /// registered in pRegisterHK is pressed; WndProc compares each incoming message with it.
        /// </summary>
        protected const int pSHKMSG = 0x312;
        private System.ComponentModel.IContainer components;

        private MenuItem mnuSwiSearchBar;
        private MenuItem mnuAbout;
        private MenuItem mnuPri0;
        private MenuItem mnuPri1;
        private MenuItem mnuPri2;
        private MenuItem mnuPri3;
        private MenuItem mnuPri4;
        private MenuItem mnuPri5;
        private MenuItem mnuPriDone;
        private SaveFileDialog sfd;
        private MenuItem mnuFile;
        private ContextMenu cmToDo;
        private MenuItem mnuLoad;
        private ImageList ilPri;
        private MenuItem mnuSwiStuffAtStartup;
        private MenuItem mnuProp;
        private System.Drawing.Printing.PrintDocument pPrintDoc;
        private MenuItem mnuExp;
        private Panel panTop;
        private MenuItem mnuHelpContents;
        private MenuItem menuItem23;
        private MenuItem menuItem3;
        private MenuItem mnuQuit;
        private MenuItem menuItem27;
        private PageSetupDialog printSetup;
        private MenuItem mnuAddNew;
        private MenuItem mnuViewImminent;
        private MenuItem mnuPlugins;
        private MenuItem mnuEdit;
        private MenuItem mnuSepPrint;
        private MainMenu pMenu;
        private MenuItem mnuView;
        private MenuItem menuItem32;
        private FontDialog fontdiag;
        private Label labDate;
        private ImageList ilToolBar;
        private MenuItem mnuSepImpExp;
        private MenuItem popDetails;
        private ColumnHeader colTitle;
        private MenuItem mnuSave;
        private TreeControl treeToDo;
        private MenuItem mnuNew;
        private OpenFileDialog ofd;
        private Panel panCenter;
        public ImageList ilIcons;
        private MenuItem mnuFont;
        private MenuItem mnuSwiPri;
        private ListView lstSearch;
        private Button pulSearch;
        private MenuItem mnuPagSetup;
        private MenuItem menuItem17;
        private MenuItem popDelete;
        private MenuItem mnuPri;
        private MenuItem mnuSwiToolBar;
        private MenuItem mnuIncPri;
        private PrintPreviewDialog PrintPreview;
        private MenuItem mnuImp;
        private MenuItem mnuABRight;
        private Panel panBottom;
        private MenuItem mnuDelete;
        private MenuItem mnuPrintPreview;
        private MenuItem mnuHelp;
        private MenuItem mnuSavAs;
        private MenuItem SwiAuto;
        private MenuItem mnuTrayIcon;
        private MenuItem menuItem2;
        private MenuItem menuItem1;
        private MenuItem mnuOnTop;
        private MenuItem menuItem5;
        private MenuItem menuItem4;
        private PrintDialog PrintDiag;
        private MenuItem menuItem8;
        private MenuItem mnuTopEdit;
        private MenuItem mnuSwiWarnDelete;
        private ToolBar toolBar1;
        private MenuItem mnuDecPri;
        private MenuItem mnuNoAB;
        private Label labDrag;
        private NotifyIcon Ni;
        private TextBox txSearch;
        private ColumnHeader colDetails;
        private MenuItem mnuPrint;
        protected DataSet pDS;
        /// <summary>
        /// User settings: a "plugins" table of known plugin DLLs and a "data" table whose row 0
        /// holds the window, view and font settings; pCfgRow adds that row when it is missing.
        /// </summary>
        protected DataSet pDsCfg;
        /// <summary>
        /// Per-user path of config.xml, set in the constructor under the local application data
        /// folder.
        /// </summary>
        protected string pCfgFile;
        /// <summary>
        /// Full path of the open list. The empty string means an unsaved list: Save then asks for a
        /// name and the title shows "(untitled)".
        /// </summary>
        protected string pFileName;
        protected int pPrintRowAt;
        /// <summary>
        /// Size of the details window, kept here between openings and stored as DtlsSizeX and
        /// DtlsSizeY in the config row.
        /// </summary>
        protected Size pDetailsWndSize;
        /// <summary>
        /// Shared bridge to plugins. It is passed to each plugin's constructor, and its events are
        /// answered by the handlers in the plugins region.
        /// </summary>
        protected Comunicator pComunicator;
        /// <summary>
        /// Plugin instances created by pLoadPlugins; each details window receives this list.
        /// </summary>
        protected ArrayList pPlugins;
        /// <summary>
        /// Controls that plugins added to the form, recorded alongside the form's own control list.
        /// </summary>
        protected ArrayList pPluginControls;

        /// <summary>
        /// Win32 calls that bind a system-wide key combination to this window's handle and release
        /// it again; both calls must use the same id.
        /// </summary>
        [DllImport("user32.dll")]
        protected static extern bool RegisterHotKey(IntPtr hWnd, int id, int fsModifiers, int vk);
        [DllImport("user32.dll")]
        protected static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        /// <summary>
        /// When set before the form loads, the stored settings are not read, and on closing they
        /// are written only if the user agrees.
        /// </summary>
        public bool SafeStart = false;
        /// <summary>
        /// When set, the form starts invisible. The first time the window becomes visible while it
        /// is set, FrmMainVisibleChanged clears it and hides the window again.
        /// </summary>
        public bool Hidden = false;

        #endregion Members and declarations

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public frmMain()
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();

            // LocalUserAppDataPath is a per-user, per-application folder; pCopyPrevCfg looks in
            // folders beside it for an earlier settings file.
            this.pCfgFile = Application.LocalUserAppDataPath + @"\config.xml";

            // The image index given to each button is the key that toolBar1_ButtonDown switches
            // on, so a new button needs a matching case there.
            toolBar1.ImageList = ilToolBar;
            toolBar1.Buttons.Add(0, "Save List");
            toolBar1.Buttons.Add(2, "Open List");
            toolBar1.Buttons.AddSep();

            toolBar1.Buttons.Add(4, "Add Item");
            toolBar1.Buttons.Add(6, "Delete Item");
            toolBar1.Buttons.AddSep();

            toolBar1.Buttons.Add(8, "Move up [CTRL+UP]");
            toolBar1.Buttons.Add(10, "Move down [CTRL+DOWN]");
            toolBar1.Buttons.Add(12, "Move right [CTRL+RIGHT]");
            toolBar1.Buttons.Add(14, "Move left [CTRL+LEFT]");
            toolBar1.Buttons.AddSep();

            toolBar1.Buttons.Add(16, "Edit task title [F2]");
            toolBar1.Buttons.Add(18, "Edit task details [F4]");

            // A menu item can belong to only one menu, so the context menu gets a clone of the
            // priority submenu. The clone carries the same Click handlers.
            this.cmToDo.MenuItems.Add(this.mnuPri.CloneMenu());
            this.pFileName = "";
            // The date label also serves as the toolbar's hint line; toolBar1_ButtonLeave puts the
            // date back.
            this.labDate.Text = DateTime.Now.ToLongDateString();
            // The column names and types here form the schema of saved list files. pSavAddRec
            // fills these columns and pLoadBuffer reads them back, so the three must change
            // together.
            this.pDS = new DataSet("todolist");
            DataTable tbl;

            tbl = new DataTable("todo");
            tbl.Columns.Add("Title", typeof(string));
            tbl.Columns.Add("ExtendedText", typeof(string));
            tbl.Columns.Add("DueTo", typeof(DateTime));
            tbl.Columns.Add("Priority", typeof(int));
            tbl.Columns.Add("Level", typeof(int));
            tbl.Columns.Add("Checked", typeof(bool));
            tbl.Columns.Add("Expanded", typeof(bool));
            tbl.Columns.Add("SimpleExtendedText", typeof(string));
            tbl.Columns.Add("ID", typeof(int));
            tbl.Columns.Add("Guid", typeof(Guid));

            pDS.Tables.Add(tbl); 

            // ReadXml in pInitUser fills these two tables. A column missing from config.xml stays
            // DBNull, which pCfgBool and the null checks in pInitUser handle.
            this.pDsCfg = new DataSet("Config");
            tbl = new DataTable("plugins");
            tbl.Columns.Add("filename", typeof(string));
            tbl.Columns.Add("enabled", typeof(bool));
            pDsCfg.Tables.Add(tbl); 

            tbl = new DataTable("data");
            tbl.Columns.Add("LastFile", typeof(string));
            tbl.Columns.Add("x", typeof(int));
            tbl.Columns.Add("y", typeof(int));
            tbl.Columns.Add("w", typeof(int));
            tbl.Columns.Add("h", typeof(int));
            tbl.Columns.Add("Maximized", typeof(bool));
            tbl.Columns.Add("OnTop", typeof(bool));
            tbl.Columns.Add("ShowPriority", typeof(bool));
            tbl.Columns.Add("ShowToolBar", typeof(bool));
            tbl.Columns.Add("ShowSearchBar", typeof(bool));
            tbl.Columns.Add("Autosave", typeof(bool));
            tbl.Columns.Add("StuffAtStart", typeof(bool));
            tbl.Columns.Add("WarnBeforeDeleting", typeof(bool));
            tbl.Columns.Add("DtlsSizeX", typeof(int));
            tbl.Columns.Add("DtlsSizeY", typeof(int));
            tbl.Columns.Add("FontName", typeof(string));
            tbl.Columns.Add("FontStyle", typeof(int));
            tbl.Columns.Add("FontSize", typeof(float));
            tbl.Columns.Add("IconIndex", typeof(int));
            pDsCfg.Tables.Add(tbl); 


            // Start initialization of data region
            this.pComunicator = new Comunicator();
            // Plugins reach the form only through these events: queries for items, parents and
            // children, adding and removing items, and the New, Save and Load commands. New and
            // Save reuse the menu handlers.
            this.pComunicator.GettingToDoItems += new System.EventHandler(this.pComunicator_GettingToDoItems);
            this.pComunicator.LoadDT += new System.EventHandler(this.pComunicator_LoadDT);
            this.pComunicator.GettingParent += new ToDo.Plugin.TagEventHandler(this.pComunicator_GettingParent);
            this.pComunicator.GettingChildren += new ToDo.Plugin.TagEventHandler(this.pComunicator_GettingChildren);
            this.pComunicator.GettingItem += new ToDo.Plugin.TagEventHandler(this.pComunicator_GettingItem);
            this.pComunicator.AddingItem += new ToDo.Plugin.TagEventHandler(this.pComunicator_AddingItem);
            this.pComunicator.RemovingItem += new ToDo.Plugin.TagEventHandler(this.pComunicator_RemovingItem);
            this.pComunicator.NewCommand += new System.EventHandler(this.MnuNewClick);
            this.pComunicator.SaveCommand += new System.EventHandler(this.MnuSaveClick);
            this.pComunicator.LoadCommand += new ToDo.Plugin.TagEventHandler(this.pComunicator_LoadCommand);
            // Plugins are created later, in pLoadPlugins, so both lists start empty.
            this.pComunicator.ToDoForm = this;
            this.pPluginControls = new ArrayList();
            this.pPlugins = new ArrayList();

        }
        #endregion Constructor

        #region Methods

        /// <summary>
        /// Copy config.xml from previous version, if exists
        /// </summary>
        protected void pCopyPrevCfg()
        {
            // Strips a trailing separator and then the last folder of the per-user data path,
            // leaving the parent under which each listed folder is tried. For example, a path
            // ending in \App\X\ is cut back to the part ending in \App.
            string tmpStr = Application.LocalUserAppDataPath;
            if (tmpStr.EndsWith(@"\"))
                tmpStr = tmpStr.Substring(0, tmpStr.Length - 1);
            tmpStr = tmpStr.Substring(0, tmpStr.LastIndexOf(Path.DirectorySeparatorChar));

            // Candidate files in the order they are tried; the first one that exists is copied and
            // the search stops.
            ArrayList al = new ArrayList();
            al.Add(tmpStr + @"\0.9.2.0\config.xml");
            al.Add(tmpStr + @"\0.9.1.0\config.xml");
            al.Add(tmpStr + @"\0.9.0.1\config.xml");
            al.Add(tmpStr + @"\0.9.0.0\config.xml");
            al.Add(tmpStr + @"\0.9.0.0\config.xml");
            al.Add(tmpStr + @"\0.8.5.0\config.xml");
            al.Add(tmpStr + @"\0.8.1.0\config.xml");
            al.Add(tmpStr + @"\0.8.0.0\config.xml");
            al.Add(tmpStr + @"\0.8.2142.39836\config.xml"); 

            for (int f = 0; f < al.Count; f++)
            {
                if (File.Exists(al[f].ToString()))
                {
                    // A failed copy is ignored but still ends the search, so pInitUser then starts
                    // from the default settings.
                    try { File.Copy(al[f].ToString(), pCfgFile); }
                    catch { }
                    return;
                }
            }
        }
        /// <summary>
        /// Config row 0 of "data", added when missing
        /// </summary>
        protected DataRow pCfgRow()
        {
            // Settings are kept in row 0 only. pSaveFile, pLoadFile and SetNotifyIcon index
            // Rows[0] directly, so this method must run before them; pInitUser and FrmMainLoad
            // both call it.
            DataTable tbl = this.pDsCfg.Tables["data"];
            if (tbl.Rows.Count == 0)
                tbl.Rows.Add(tbl.NewRow());
            return tbl.Rows[0];
        }

        /// <summary>
        /// A bool setting of row, or parDefault while it was never saved
        /// </summary>
        protected static bool pCfgBool(DataRow parRow, string parColumn, bool parDefault)
        {
            // DBNull marks a setting that was never saved, and any other value is cast to bool.
            // For example, when OnTop has no value, pInitUser keeps the form's current TopMost.
            return (parRow[parColumn] == DBNull.Value) ? parDefault : (bool)parRow[parColumn];
        }

        /// <summary>
        /// Reads the user's settings from config.xml and applies them; reopens the last list
        /// </summary>
        protected void pInitUser()
        {
            // The order matters: an earlier config is copied only when none exists yet, and the
            // file is read only after that copy has had its chance.
            if (!File.Exists(this.pCfgFile))
                this.pCopyPrevCfg();
            // ReadXml merges the file's rows into the tables defined in the constructor.
            if (File.Exists(this.pCfgFile))
                this.pDsCfg.ReadXml(this.pCfgFile);

            DataRow row = this.pCfgRow();

            // The saved bounds are used only when all four values are present; otherwise the
            // designer's position and size stay.
            if (row["x"] != DBNull.Value && row["y"] != DBNull.Value && row["w"] != DBNull.Value && row["h"] != DBNull.Value)
                this.Bounds = new Rectangle((int)row["x"], (int)row["y"], (int)row["w"], (int)row["h"]);
            // Bounds are set before the window is maximized, so restoring it from maximized
            // returns to the saved normal bounds.
            if (pCfgBool(row, "Maximized", false))
                this.WindowState = FormWindowState.Maximized;

            // Each switch falls back to its current menu state when the setting was never saved,
            // so the designer's check marks act as defaults.
            this.TopMost = pCfgBool(row, "OnTop", this.TopMost);
            this.mnuOnTop.Checked = this.TopMost;
            this.mnuSwiPri.Checked = pCfgBool(row, "ShowPriority", this.mnuSwiPri.Checked);
            // Utility.SwiPri mirrors the menu check for code that reads the priority display
            // setting from there, such as treeToDo_AfterCheck.
            Utility.SwiPri = this.mnuSwiPri.Checked;
            this.mnuSwiToolBar.Checked = pCfgBool(row, "ShowToolBar", this.mnuSwiToolBar.Checked);
            this.mnuSwiSearchBar.Checked = pCfgBool(row, "ShowSearchBar", this.mnuSwiSearchBar.Checked);
            this.SwiAuto.Checked = pCfgBool(row, "Autosave", this.SwiAuto.Checked);
            this.mnuSwiStuffAtStartup.Checked = pCfgBool(row, "StuffAtStart", this.mnuSwiStuffAtStartup.Checked);
            this.mnuSwiWarnDelete.Checked = pCfgBool(row, "WarnBeforeDeleting", this.mnuSwiWarnDelete.Checked);
            // The two integer columns go through Utility.OtI rather than a direct cast.
            this.pDetailsWndSize = new Size(Utility.OtI(row["DtlsSizeX"]), Utility.OtI(row["DtlsSizeY"]));

            if (row["FontName"] != DBNull.Value)
            {
                // The dialog keeps a copy of its own, so the tree and the list keep this one.
                Font fnt = new Font(row["FontName"].ToString(), Utility.OtF(row["FontSize"]), (FontStyle)Utility.OtI(row["FontStyle"]));
                this.fontdiag.Font = fnt;
                this.treeToDo.Font = fnt;
                this.lstSearch.Font = fnt;
            }
            // The stored icon index is applied only when it is below the number of images in
            // ilIcons; otherwise the designer's tray icon stays.
            if (this.GetNotifyIcon() < this.ilIcons.Images.Count)
                this.SetNotifyIcon(this.GetNotifyIcon());

            // The bars and plugins are set up before the last list opens, so the plugins created
            // in pLoadPlugins already receive the OnAfterLoad raised by pLoadFile.
            this.pUpdateClientArea();
            this.pLoadPlugins();

            // The last file is reopened only when its path is not empty and the file still exists;
            // otherwise the list starts untitled.
            string lastFile = row["LastFile"].ToString();
            if ((lastFile != "") && File.Exists(lastFile))
                this.pLoadFile(lastFile);

            // The hot key is registered against this window's handle, so its message arrives in
            // WndProc.
            this.pRegisterHK();
            this.pRefreshTitle();
            // With the startup switch on, the stuff-to-do window opens over the list that was just
            // loaded.
            if (this.mnuSwiStuffAtStartup.Checked)
                this.MnuViewImminentClick(this, EventArgs.Empty);
        }

        /// <summary>
        /// IContainer Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Update client area
        /// </summary>
        protected void pUpdateClientArea()
        {
            // Each bar's visibility follows its menu check.
            this.panTop.Visible = this.mnuSwiToolBar.Checked;
            this.panBottom.Visible = this.mnuSwiSearchBar.Checked;

            // Sending the docked bars to the back puts them first in docking order, so they claim
            // their edges before the filled center panel is laid out.
            this.panTop.SendToBack();
            this.panBottom.SendToBack();
        }

        /// <summary>
        /// Window size of details
        /// </summary>
        public Size DetailsWndSize
        {
            get { return this.pDetailsWndSize; }
            set { this.pDetailsWndSize = value; }
        }

        /// <summary>
        /// Refresh title
        /// </summary>
        protected void pRefreshTitle()
        {
            string tmpStr;

            // Only the file name is shown, without its folder; an unsaved list shows "(untitled)".
            if (this.pFileName != "")
                tmpStr = Utility.StripPath(this.pFileName);
            else
                tmpStr = "(untitled)";
            this.Text = tmpStr + " - garlevan's ToDo";

            // tooltip text of notify icon can't exceed 64 characters
            tmpStr = "garlevan's ToDo - " + tmpStr;
            // For example, a 70-character tooltip text is cut to its first 63 characters.
            if (tmpStr.Length > 63)
                tmpStr = tmpStr.Substring(0, 63);
            this.Ni.Text = tmpStr;
        }
        protected void pLoadPlugins()
        {
            // Plugins are DLLs in a "plugins" folder beside the executable.
            string strPath = Application.StartupPath + @"\plugins\";
            string[] plugins;

            bool swiLoad = true;
            bool swiInsert = false;

            try
            {
                // Without that folder GetFiles throws and the method returns at once: nothing is
                // loaded and the import and export menus stay hidden.
                plugins = Directory.GetFiles(strPath, "*.dll");
            }
            catch
            {
                return;
            }

            Assembly tmpAsm;
            PluginBase tmpPlg;
            string tmpStr;

            foreach (string str in plugins)
            {
                // Plugins are listed in the config by file name, without the folder.
                tmpStr = Utility.StripPath(str);
                swiInsert = false;
                swiLoad = false;
                
                DataRow[] tmpRows;
                // A quote in a file name is doubled for the filter expression, so a'b.dll is
                // looked up as 'a''b.dll'.
                tmpRows = pDsCfg.Tables["plugins"].Select("filename='" + tmpStr.Replace("'", "''") + "'");

                // A known DLL loads only when its enabled flag is set. An unknown DLL is not
                // loaded but is recorded below as disabled, so it must first be switched on in the
                // plugins window.
                if (tmpRows.Length > 0)
                    swiLoad = Utility.OtB(tmpRows[0]["enabled"]);
                else
                    swiInsert = true;

                if (swiLoad)
                {
                    tmpAsm = Assembly.LoadFrom(str);
                    // Only types whose direct base class is PluginBase are created; a class that
                    // derives from another plugin class is passed over.
                    foreach (Type t in tmpAsm.GetTypes())
                    {
                        if ((t.BaseType == typeof(PluginBase)) && (t != typeof(PluginBase)))
                        {
                            tmpPlg = null;
                            // Each plugin is built through a constructor that takes the
                            // communicator. If construction throws, the error is shown and that
                            // type is skipped, while the other types still load.
                            try { tmpPlg = (PluginBase)Activator.CreateInstance(t, new object[] { this.pComunicator }); }
                            catch (Exception e)
                            {
                                MessageBox.Show(t.ToString() + "\n" + e.ToString(), "Attention developer!!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                            if (tmpPlg != null)
                            {
                                this.pPlugins.Add(tmpPlg);
                                this.pLoadPlugin(tmpPlg);
                            }
                        }
                    }
                }

                // New DLLs are recorded as disabled; the row reaches config.xml with the next
                // settings write.
                if (swiInsert)
                {
                    DataRow tmpRow;
                    tmpRow = pDsCfg.Tables["plugins"].NewRow();
                    tmpRow["filename"] = tmpStr;
                    tmpRow["enabled"] = false;
                    pDsCfg.Tables["plugins"].Rows.Add(tmpRow);
                }
            }
            // The import and export menus, and the separator before them, appear only when some
            // plugin put an item into one of them.
            if (this.mnuExp.MenuItems.Count > 0) this.mnuExp.Visible = true;
            if (this.mnuImp.MenuItems.Count > 0) this.mnuImp.Visible = true;
            if ((this.mnuExp.Visible) || (this.mnuImp.Visible)) this.mnuSepImpExp.Visible = true;
            // Bringing the center panel to the front makes it the last control docked, so it fills
            // only the space that the bars and any plugin controls leave.
            this.panCenter.BringToFront();
        }
        protected void pLoadPlugin(PluginBase parPlugin)
        {
            // Each supplied menu item goes into the menu named by its Where value. Items without
            // an mItem, and unknown places, are ignored.
            ToDo.Plugin.MenuItem[] itms = parPlugin.getAdditionalMenus();
            if (itms != null)
            {
                foreach (ToDo.Plugin.MenuItem mi in itms)
                {
                    if (mi.mItem != null)
                    {
                        switch (mi.Where)
                        {
                            case MenuType.ContextMenu:
                                this.cmToDo.MenuItems.Add(mi.mItem);
                                break;
                            case MenuType.EditMenu:
                                this.mnuTopEdit.MenuItems.Add(mi.mItem);
                                break;
                            case MenuType.ExportMenu:
                                this.mnuExp.MenuItems.Add(mi.mItem);
                                break;
                            case MenuType.ImportMenu:
                                this.mnuImp.MenuItems.Add(mi.mItem);
                                break;
                            case MenuType.ViewMenu:
                                this.mnuView.MenuItems.Add(mi.mItem);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            // Plugin controls are added to the form itself, outside the center panel, and are also
            // recorded in pPluginControls.
            Control[] ctrls;
            ctrls = parPlugin.getAdditionalControls();
            if (ctrls != null)
            {
                foreach (Control ctrl in ctrls)
                {
                    this.Controls.Add(ctrl);
                    this.pPluginControls.Add(ctrl);
                }
            }
        }

        protected override void WndProc(ref Message m)
        {
            // A hot key press toggles the window in the same way as a tray icon click.
            if (m.Msg == pSHKMSG)
            {
                this.Ni_Click(this, null);
            }

            // Every message, the hot key one included, also passes through AppBar.WndProc and then
            // through the normal handling.
            AppBar.WndProc(ref m, this.Handle, this.Size); 
           base.WndProc(ref m);
        }

        protected void pRegisterHK()
        {
            
            try
            {
                // Modifier 8 is the RegisterHotKey flag for the Win key, so the combination is
                // Win+F5. The id is the hash of the form's type, and pUnregisterHK passes the same
                // id. The return value is not checked and any exception is swallowed, so if
                // registration fails the form simply runs without the hot key.
                RegisterHotKey(this.Handle, this.GetType().GetHashCode(), 8, (int)Keys.F5); //win+F5
            }
            catch { }
        }
        protected void pUnregisterHK()
        {
            try
            {
                // Uses the same id as pRegisterHK; FrmMainClosing calls this method.
                UnregisterHotKey(this.Handle, this.GetType().GetHashCode());
            }
            catch { }
        }

        #region TreeView methods
        /// <summary>
        /// Adds node
        /// </summary>
        /// <returns>Added node</returns>
        protected TreeNode AddNode()
        {
            // Default title for items added from the menu or the toolbar.
            return AddNode("New item ");
        }

        /// <summary>
        /// Adds node
        /// </summary>
        /// <param name="parNodeText">Node title</param>
        /// <returns>Added node</returns>
        protected TreeNode AddNode(string parNodeText)
        {
            TreeNodeCollection tmpColl;
            tmpColl = this.treeToDo.Nodes;

            // A new item becomes a sibling of the selected one. It goes into the selected node's
            // parent collection, or into the root when the selection is top-level or there is
            // none.
            if ((this.treeToDo.SelectedNode != null) && (this.treeToDo.SelectedNode.Parent != null))
                tmpColl = this.treeToDo.SelectedNode.Parent.Nodes;

            return AddNode(parNodeText, tmpColl, true, true);
        }

        /// <summary>
        /// Adds node
        /// </summary>
        /// <param name="parNodeText">Node title</param>
        /// <param name="parNodes">Node collection</param>
        /// <param name="parSwiAddRow">Swi add data row</param>
        /// <param name="parSwiExp">Swi expand node</param>
        /// <returns>Added node</returns>
        protected TreeNode AddNode(string parNodeText, TreeNodeCollection parNodes, bool parSwiAddRow, bool parSwiExp)
        {
            TreeNode node;

            node = new TreeNode(parNodeText);
            ToDoItem tdi = new ToDoItem(parNodeText);
            node.Tag = tdi;

            // With priority display off, new items start black like all the others.
            if (this.mnuSwiPri.Checked)
                node.ForeColor = tdi.GetColor();
            else
                node.ForeColor = System.Drawing.Color.Black;

            tdi.Node = node;
            // Every node gets a fresh Guid here. pLoadBuffer later overwrites it with the stored
            // one, and both plugins and search find items by it.
            tdi.Guid = Guid.NewGuid();
            // NodeFont is always set here, and treeToDo_AfterCheck builds new fonts from it, so
            // nodes must come through this method. It is a copy: Mono's FontDialog disposes its own
            // Font whenever the choice in the dialog changes.
            node.NodeFont = (Font)this.fontdiag.Font.Clone();

            // parSwiAddRow is true for new items created by the user or by a plugin, and false
            // while pLoadBuffer rebuilds the tree from rows that already exist.
            if (parSwiAddRow)
            {
                if (treeToDo.SelectedNode != null)
                {
                    // Inserts at the slot right after the selected node's index, or last when the
                    // collection is shorter (Mono throws where .NET clamps).
                    parNodes.Insert(Math.Min(treeToDo.SelectedNode.Index + 1, parNodes.Count), node);
                }
                else
                {
                    parNodes.Add(node);
                }
                // For an item the user added, the new node is scrolled into view, selected and
                // opened for title editing.
                if (parSwiExp)
                {
                    node.EnsureVisible();
                    treeToDo.SelectedNode = node;
                    node.BeginEdit();
                }

                // The new item gets its own row in the list table and the next ID from the shared
                // counter: with IdMax at 7, the new item gets 8.
                DataRow row;
                row = this.pDS.Tables["ToDo"].NewRow();
                row["Title"] = parNodeText;
                this.pDS.Tables["ToDo"].Rows.Add(row);
                tdi.Row = row;
                ToDoItem.IdMax++;
                tdi.ID = ToDoItem.IdMax;
            }
            else
            {
                // While loading, nodes are appended in row order; with parSwiExp set, the parent
                // is expanded so that the new child shows.
                parNodes.Add(node);
                if (parSwiExp)
                    if (node.Parent != null)
                        node.Parent.Expand();
            }
            return node;
        }

        /// <summary>
        /// Deletes node
        /// </summary>
        protected void pDelNode()
        {
            bool ok = false;
            // Does nothing when no node is selected.
            if (this.treeToDo.SelectedNode != null)
            {
                if (this.mnuSwiWarnDelete.Checked)
                {
                    ok = MessageBox.Show("Do you really want to delete this item?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                        == DialogResult.Yes;
                }
                else
                    ok = true;
                // Only the tree node and its subtree are removed here; the list table drops their
                // rows at the next rebuild in pSaveFile.
                if (ok) this.treeToDo.SelectedNode.Remove();
            }
        }

        /// <summary>
        /// Finds the specified node recursively and returns it. Needed for plugins!
        /// </summary>
        /// <param name="parGuid">item Guid</param>
        /// <param name="parNodes">parse tree nodes</param>
        /// <returns>found node</returns>
        protected IToDoItem pFindItem(Guid parGuid, TreeNodeCollection parNodes)
        {
            // Searches depth-first: each node is checked before its children, and the first match
            // is returned, or null when no item has that Guid.
            foreach (TreeNode n in parNodes)
            {
                IToDoItem todo = (IToDoItem)n.Tag;
                if (todo.Guid == parGuid) return todo;
                todo = this.pFindItem(parGuid, n.Nodes);
                if (todo != null) return todo;
            }
            return null;
        }

        /// <summary>
        /// Adjust priority for selected item
        /// </summary>
        /// <param name="parPri">Priority level</param>
        protected void pSetPri(int parPri)
        {
            // Nothing changes when no node is selected.
            if (this.treeToDo.SelectedNode != null)
            {
                ((ToDoItem)this.treeToDo.SelectedNode.Tag).Priority = parPri;
                // Setting a priority also marks the item as not done.
                this.treeToDo.SelectedNode.Checked = false;
                pComunicator.OnSelectedItemModified();
            }
        }

        /// <summary>
        /// Adjust color of item
        /// </summary>
        /// <param name="parNode">TreeNode</param>
        protected void pSetCol(TreeNode parNode)
        {
            // A node takes its item's color when priority display is on or when the node is
            // checked, and black otherwise. The same rule is then applied to every descendant.
            if (this.mnuSwiPri.Checked || parNode.Checked)
                parNode.ForeColor = ((ToDoItem)parNode.Tag).GetColor();
            else
                parNode.ForeColor = System.Drawing.Color.Black;

            foreach (TreeNode n in parNode.Nodes)
            {
                this.pSetCol(n);
            }
        }

        protected void pMovUp()
        {
            // Moves the node one place up within its own sibling list; at the top of the list
            // nothing happens.
            if (this.treeToDo.SelectedNode != null)
            {
                TreeNode node = this.treeToDo.SelectedNode;
                TreeNodeCollection parNodes;
                
                if (this.treeToDo.SelectedNode.Parent != null)
                    parNodes = this.treeToDo.SelectedNode.Parent.Nodes;
                else
                    parNodes = this.treeToDo.Nodes;

                if (node.PrevNode != null)
                {
                    // Inserting at the previous sibling's index puts the node just before it; for
                    // example, a node at index 3 moves to 2.
                    int ind = node.PrevNode.Index;

                    node.Remove();
                    parNodes.Insert(ind, node);
                    this.treeToDo.SelectedNode = node;
                    node.EnsureVisible();
                } 
            }
        }

        protected void pMovDown()
        {
            if (this.treeToDo.SelectedNode != null)
            {
                TreeNode node = this.treeToDo.SelectedNode;
                TreeNodeCollection parNodes;
                
                if (this.treeToDo.SelectedNode.Parent != null)
                    parNodes = this.treeToDo.SelectedNode.Parent.Nodes;
                else
                    parNodes = this.treeToDo.Nodes;
                    
                // At the bottom of its list nothing happens.
                if (node.NextNode != null)
                {
                    // The index is read before the removal. Once the node is out, the next sibling
                    // slides down by one, so inserting at the old index lands just after it: a
                    // node at 2 whose next sibling is at 3 ends up at 3.
                    int ind = node.NextNode.Index;

                    node.Remove();
                    parNodes.Insert(ind, node);
                    this.treeToDo.SelectedNode = node;
                    node.EnsureVisible();
                } 
            }
        }

        protected void pMovRight()
        {
            if (this.treeToDo.SelectedNode != null)
            {
                TreeNode node = this.treeToDo.SelectedNode;
                
                // Makes the node the last child of its previous sibling; the first node of a list
                // cannot move right.
                if (node.PrevNode != null)
                {
                    TreeNodeCollection parNodes;
                                        
                    parNodes = node.PrevNode.Nodes;

                    node.Remove();
                    parNodes.Add(node);
                    node.EnsureVisible();
                    this.treeToDo.SelectedNode = node;
                } 
            }
        }

        protected void pMovLeft()
        {
            if (this.treeToDo.SelectedNode != null)
            {
                TreeNode node = this.treeToDo.SelectedNode;
                
                // Makes the node the sibling that follows its former parent; top-level nodes stay
                // where they are.
                if (node.Parent != null)
                {
                    TreeNodeCollection parNodes;
                    if (node.Parent.Parent != null)
                        parNodes = node.Parent.Parent.Nodes;
                    else
                        parNodes = this.treeToDo.Nodes;
                    
                    // The parent's index is taken in the collection the node moves into, and
                    // removing the node does not change it, so ind + 1 is the slot right after the
                    // parent.
                    int ind = node.Parent.Index;

                    node.Remove();
                    parNodes.Insert(ind + 1, node);
                    node.EnsureVisible();
                    this.treeToDo.SelectedNode = node;
                }
            }
        }

        /// <summary>
        /// Moves node below or over another one
        /// </summary>
        /// <param name="parNodeToMove">Node to move</param>
        /// <param name="parBefore">Node where to insert</param>
        /// <param name="parShift">insert before or after</param>
        protected void pMoveRelative(TreeNode parNodeToMove, TreeNode parBefore, int parShift)
        {
            TreeNodeCollection parNodes;
            TreeNode node;

            // Dropping a node on itself does nothing.
            if (parNodeToMove != parBefore)
            {
                //prevent endless loop because of moving the same node
                for (node = parBefore.Parent; node != null; node = node.Parent)
                {
                    // A node is never moved below itself: when it is an ancestor of the target,
                    // the move is abandoned.
                    if (node == parNodeToMove)
                        return;
                }

                // The node lands in the target's sibling list.
                if (parBefore.Parent != null)
                    parNodes = parBefore.Parent.Nodes;
                else
                    parNodes = this.treeToDo.Nodes;


                parNodeToMove.Remove();
                // The target's index is read after the removal, so it reflects the shortened list;
                // parShift 0 puts the node before the target and 1 after it. For example, moving
                // the node at 1 onto the node at 3: after removal the target is at 2, and the node
                // is inserted at 2, just before it.
                parNodes.Insert(parBefore.Index + parShift, parNodeToMove);
                parNodeToMove.EnsureVisible();
                this.treeToDo.SelectedNode = parNodeToMove;
            }
        }
        #endregion TreeView methods

        #region Filing methods
        protected void pPrintRecursive(Graphics g, Font f, TreeNode parNode, float parLeft, ref float parTop)
        {
            SolidBrush sb = new SolidBrush(parNode.ForeColor);
            float height = f.GetHeight(g);

            if (parNode.Checked)
            {
                g.DrawRectangle(Pens.Black, parLeft + height / 3, parTop + height / 3, height / 3, height / 3);
            }
            else
            {
                g.FillRectangle(Brushes.Black, parLeft + height / 3, parTop + height / 3, height / 3, height / 3);
            }

            parLeft += height;
            g.DrawString(parNode.Text, f, sb, parLeft, parTop);
            parLeft += height;

            foreach (TreeNode n in parNode.Nodes)
            {
                parTop += height * 1.3F;
                this.pPrintRecursive(g, f, n, parLeft, ref parTop);
            }
        }

        /// <summary>
        /// New ToDo
        /// </summary>
        protected void pNew()
        {
            // The table is emptied along with the tree, so nothing of the old list remains.
            this.pDS.Tables["todo"].Rows.Clear();
            // Mono's Nodes.Clear() leaves SelectedNode on a removed node, where AddNode would insert.
            this.treeToDo.SelectedNode = null;
            this.treeToDo.Nodes.Clear();
            // The empty name makes the next Save ask for a file.
            this.pFileName = "";
            // Plugins are told first that nothing is selected, and then that a list without a file
            // name was loaded.
            this.pComunicator.OnSelectedItemChanged(null);
            this.pComunicator.OnAfterLoad("");
            this.pRefreshTitle();
        }

        /// <summary>
        /// Save ToDo data
        /// </summary>
        /// <param name="parSwiAs">True = save as...</param>
        protected void pSaveFile(bool parSwiAs)
        {
            // Writing to a file is the default.
            this.pSaveFile(parSwiAs, true);
        }

        /// <summary>
        /// Save ToDo data
        /// </summary>
        /// <param name="parSwiAs">True = save as...</param>
        /// <param name="parSwiSave">True = save file; false = data only</param>
        protected void pSaveFile(bool parSwiAs, bool parSwiSave)
        {
            // Save As ignores the current name, so a name is always asked for.
            string tmpName = (parSwiAs) ? "" : this.pFileName;

            // Without a name the dialog asks for one. Cancelling it leaves tmpName empty, and then
            // nothing is rebuilt or saved.
            if (parSwiSave && (tmpName == ""))
            {
                sfd.Filter = "ToDo lists (.xml, .todo)|*.xml; *.todo";
                if (sfd.ShowDialog() == DialogResult.OK)
                    tmpName = sfd.FileName;
            }

            // With parSwiSave false no name is needed: only the table is rebuilt from the tree,
            // which printing, search and plugins need.
            if ((tmpName != "") || (!parSwiSave))
            {
                // The table is rebuilt from scratch, and each root node starts a depth-first walk
                // at level 0.
                this.pDS.Tables["todo"].Rows.Clear();

                foreach (TreeNode node in this.treeToDo.Nodes)
                {
                    pSavAddRec(node, 0);
                }


                if (parSwiSave)
                {
                    this.pDS.WriteXml(tmpName);
                    // Remembers the last file in the config row, which must already exist at index
                    // 0. In a safe start the settings are written only when the user agrees on
                    // quitting.
                    this.pDsCfg.Tables["Data"].Rows[0]["LastFile"] = tmpName;
                    if (!this.SafeStart)
                        this.pDsCfg.WriteXml(pCfgFile);
                    // The name is adopted only after WriteXml has returned, so a failed write
                    // leaves the old name.
                    this.pFileName = tmpName;
                    this.pRefreshTitle();
                    // Plugins learn of the save after the title already shows the new name.
                    this.pComunicator.OnAfterSave(pFileName);
                }
            }
        }

        /// <summary>
        /// Add data recursive
        /// </summary>
        /// <param name="parNode">Node to add</param>
        /// <param name="parLevel">Which level</param>
        protected void pSavAddRec(TreeNode parNode, int parLevel)
        {
            // Writes the row for a node before the rows of its children, so the table holds the
            // tree in pre-order, with each child's Level one more than its parent's. pLoadBuffer
            // depends on this order; for a root with two children, the levels are 0, 1, 1.
            DataRow row;
            row = pDS.Tables["todo"].NewRow();

            row["Title"] = parNode.Text;
            row["ExtendedText"] = ((ToDoItem)parNode.Tag).ExtendedText;
            row["DueTo"] = ((ToDoItem)parNode.Tag).DueTo;
            row["Priority"] = ((ToDoItem)parNode.Tag).Priority;
            row["Level"] = parLevel;
            row["Checked"] = parNode.Checked;
            row["Expanded"] = parNode.IsExpanded;
            row["SimpleExtendedText"] = ((ToDoItem)parNode.Tag).SimpleExtendedText;
            row["Id"] = ((ToDoItem)parNode.Tag).ID;
            row["Guid"] = ((ToDoItem)parNode.Tag).Guid;

            pDS.Tables["todo"].Rows.Add(row);

            foreach (TreeNode node in parNode.Nodes)
            {
                pSavAddRec(node, parLevel + 1);
            }
        }

        /// <summary>
        /// Load file
        /// </summary>
        protected void pLoadFile()
        {
            // The last-file entry is updated after the load call returns, with the file that was
            // opened: none when the load failed.
            ofd.Filter = "ToDo lists (.xml, .todo)|*.xml; *.todo";
            // Cancelling the dialog leaves both the list and the settings untouched.
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                this.pLoadFile(ofd.FileName);
                this.pDsCfg.Tables["Data"].Rows[0]["LastFile"] = this.pFileName;
                // In a safe start the settings are written only when the user agrees on quitting.
                if (!this.SafeStart)
                    this.pDsCfg.WriteXml(this.pCfgFile);
            }
        }

        /// <summary>
        /// Load data buffer
        /// </summary>
        /// <param name="parTable">Data buffer</param>
        protected void pLoadBuffer(DataTable parTable)
        {
            // Rebuilds the tree from rows in pre-order, keeping lastLevel as the depth of the
            // collection in use. For levels 0, 1, 1, 0: the first row goes to the root, the second
            // into the first node's children, the third beside it, and the fourth climbs back to
            // the root.
            int lastLevel = 0;
            int maxId = 0;

            TreeNodeCollection tmpColl;
            TreeNode ndPrev = null;
            bool tmpSwiExp = true;

            // The communicator is disabled for the whole rebuild and enabled again at the end.
            this.pComunicator.Enabled = false;
            // The ID counter is reset and rebuilt from the loaded rows.
            ToDoItem.IdMax = 0;

            tmpColl = this.treeToDo.Nodes;
            foreach (DataRow row in parTable.Rows)
            {
                // A deeper row goes into the children of the node added just before it, which
                // becomes its parent.
                if ((int)row["Level"] > lastLevel)
                {
                    tmpColl = ndPrev.Nodes;
                    lastLevel = (int)row["Level"];
                }
                else
                {
                    // Each step up moves ndPrev to its parent and the target collection to that
                    // parent's siblings, until the depths match. Reaching a top-level node
                    // switches to the root collection at depth 0.
                    while (lastLevel > (int)row["Level"])
                    {
                        ndPrev = ndPrev.Parent;
                        if (ndPrev.Parent != null)
                        {
                            tmpColl = ndPrev.Parent.Nodes;
                            lastLevel--;
                        }
                        else
                        {
                            tmpColl = this.treeToDo.Nodes;
                            lastLevel = 0;
                        }
                    };
                }

                // maxId counts rows, so a row without an ID gets the next number after the last
                // one used.
                maxId++;
                ToDoItem.SetMaxId(maxId);

                // The Expanded flag of the previous row decides whether this node's parent is
                // expanded; for a first child, that previous row is the parent itself.
                ndPrev = this.AddNode(row["Title"].ToString(), tmpColl, false, tmpSwiExp);
                ((ToDoItem)ndPrev.Tag).Row = row;
                // A stored ID is kept and the counter follows it: after SetMaxId, maxId is read
                // back from IdMax, so later rows without an ID continue from there. An ID of zero
                // counts as missing and is replaced by maxId.
                if (Utility.OtI(row["ID"]) != 0)
                {
                    ((ToDoItem)ndPrev.Tag).ID = Utility.OtI(row["ID"]);
                    ToDoItem.SetMaxId(Utility.OtI(row["ID"]));
                    maxId = ToDoItem.IdMax;
                }
                else
                {
                    ToDoItem.SetMaxId(maxId);
                    ((ToDoItem)ndPrev.Tag).ID = maxId;
                }

                // Rows without a Guid, or with the empty one, get a new Guid. It is written into
                // the row as well, so it is saved with the list.
                if ((row["Guid"] == DBNull.Value) || ((Guid)row["Guid"] == Guid.Empty))
                    row["Guid"] = Guid.NewGuid();

                ((ToDoItem)ndPrev.Tag).Guid = (Guid)row["Guid"];
                ((ToDoItem)ndPrev.Tag).ExtendedText = row["ExtendedText"].ToString();
                ((ToDoItem)ndPrev.Tag).SimpleExtendedText = row["SimpleExtendedText"].ToString();
                ((ToDoItem)ndPrev.Tag).DueTo = (DateTime)row["DueTo"];
                ((ToDoItem)ndPrev.Tag).Priority = (int)row["Priority"];
                // A change of Checked raises treeToDo_AfterCheck, which styles done items.
                ndPrev.Checked = Utility.OtB(row["Checked"]);
                tmpSwiExp = Utility.OtB(row["Expanded"]);
            }
            // After a load, the first root node is selected.
            if (this.treeToDo.Nodes.Count > 0)
                this.treeToDo.SelectedNode = treeToDo.Nodes[0];
            this.pComunicator.Enabled = true;
        }

        /// <summary>
        /// Load file
        /// </summary>
        protected void pLoadFile(string parFileName)
        {
            // ReadXml adds to the existing rows, so both the tree and the table are emptied first.
            // If the read fails, the list stays empty. The selection goes first, as in pNew.
            this.treeToDo.SelectedNode = null;
            this.treeToDo.Nodes.Clear();
            this.pDS.Tables["ToDo"].Rows.Clear();

            try
            {
                this.pDS.ReadXml(parFileName);
            }
            catch 
            {
                MessageBox.Show(String.Format("Unable to open the file '{0}'.\r\nUnrecognized file format.", parFileName), "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // The emptied list belongs to no file, so a later Save asks for a name.
                this.pFileName = "";
                this.pRefreshTitle();
                return;
            }

            // The name and the title change only once the file has been read.
            this.pFileName = parFileName;
            this.pRefreshTitle();
            // The tree is built from the table just read, and plugins hear of the load afterwards.
            this.pLoadBuffer(pDS.Tables["todo"]);
            this.pComunicator.OnAfterLoad(pFileName);
        }
        #endregion Filing methods

        #endregion Methods

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds the menus, controls and event wiring. Each MenuItem's Index is its place in its
        /// parent menu, and the Click handlers tie the menu entries to the methods below.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMain));
            this.mnuPrint = new MenuItem();
            this.colDetails = new ColumnHeader();
            this.txSearch = new TextBox();
            this.Ni = new NotifyIcon(this.components);
            this.labDrag = new Label();
            this.mnuNoAB = new MenuItem();
            this.mnuDecPri = new MenuItem();
            this.toolBar1 = new ToolBar();
            this.mnuSwiWarnDelete = new MenuItem();
            this.mnuTopEdit = new MenuItem();
            this.menuItem8 = new MenuItem();
            this.PrintDiag = new PrintDialog();
            this.menuItem4 = new MenuItem();
            this.menuItem5 = new MenuItem();
            this.mnuOnTop = new MenuItem();
            this.menuItem1 = new MenuItem();
            this.menuItem2 = new MenuItem();
            this.mnuTrayIcon = new MenuItem();
            this.SwiAuto = new MenuItem();
            this.mnuSavAs = new MenuItem();
            this.mnuHelp = new MenuItem();
            this.mnuPrintPreview = new MenuItem();
            this.mnuDelete = new MenuItem();
            this.panBottom = new Panel();
            this.mnuABRight = new MenuItem();
            this.mnuImp = new MenuItem();
            this.PrintPreview = new PrintPreviewDialog();
            this.mnuIncPri = new MenuItem();
            this.mnuSwiToolBar = new MenuItem();
            this.mnuPri = new MenuItem();
            this.popDelete = new MenuItem();
            this.menuItem17 = new MenuItem();
            this.mnuPagSetup = new MenuItem();
            this.pulSearch = new Button();
            this.lstSearch = new ListView();
            this.mnuSwiPri = new MenuItem();
            this.mnuFont = new MenuItem();
            this.ilIcons = new ImageList(this.components);
            this.panCenter = new Panel();
            this.ofd = new OpenFileDialog();
            this.mnuNew = new MenuItem();
            this.treeToDo = new TreeControl();
            this.mnuSave = new MenuItem();
            this.colTitle = new ColumnHeader();
            this.popDetails = new MenuItem();
            this.mnuSepImpExp = new MenuItem();
            this.ilToolBar = new ImageList(this.components);
            this.labDate = new Label();
            this.fontdiag = new FontDialog();
            this.menuItem32 = new MenuItem();
            this.mnuView = new MenuItem();
            this.pMenu = new MainMenu();
            this.mnuSepPrint = new MenuItem();
            this.mnuEdit = new MenuItem();
            this.mnuPlugins = new MenuItem();
            this.mnuViewImminent = new MenuItem();
            this.mnuAddNew = new MenuItem();
            this.printSetup = new PageSetupDialog();
            this.menuItem27 = new MenuItem();
            this.mnuQuit = new MenuItem();
            this.menuItem3 = new MenuItem();
            this.menuItem23 = new MenuItem();
            this.mnuHelpContents = new MenuItem();
            this.panTop = new Panel();
            this.mnuExp = new MenuItem();
            this.pPrintDoc = new System.Drawing.Printing.PrintDocument();
            this.mnuProp = new MenuItem();
            this.mnuSwiStuffAtStartup = new MenuItem();
            this.ilPri = new ImageList(this.components);
            this.mnuLoad = new MenuItem();
            this.cmToDo = new ContextMenu();
            this.mnuFile = new MenuItem();
            this.sfd = new SaveFileDialog();
            this.mnuPriDone = new MenuItem();
            this.mnuPri5 = new MenuItem();
            this.mnuPri4 = new MenuItem();
            this.mnuPri3 = new MenuItem();
            this.mnuPri2 = new MenuItem();
            this.mnuPri1 = new MenuItem();
            this.mnuPri0 = new MenuItem();
            this.mnuAbout = new MenuItem();
            this.mnuSwiSearchBar = new MenuItem();
            this.panBottom.SuspendLayout();
            this.panCenter.SuspendLayout();
            this.panTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // mnuPrint
            // 
            this.mnuPrint.Index = 10;
            this.mnuPrint.Text = "Print...";
            this.mnuPrint.Click += new System.EventHandler(this.MnuPrintClick);
            // 
            // colDetails
            // 
            this.colDetails.Text = "Details";
            this.colDetails.Width = 200;
            // 
            // txSearch
            // 
            this.txSearch.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.txSearch.BackColor = System.Drawing.Color.Honeydew;
            this.txSearch.Location = new System.Drawing.Point(4, 5);
            this.txSearch.Name = "txSearch";
            this.txSearch.Size = new System.Drawing.Size(260, 21);
            this.txSearch.TabIndex = 7;
            this.txSearch.Text = "";
            // 
            // Ni
            // 
            this.Ni.Icon = ((System.Drawing.Icon)(resources.GetObject("Ni.Icon")));
            this.Ni.Text = "garlevan\'s ToDo";
            this.Ni.Visible = true;
            this.Ni.Click += new System.EventHandler(this.Ni_Click);
            // 
            // labDrag
            // 
            this.labDrag.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.labDrag.BackColor = System.Drawing.Color.SteelBlue;
            this.labDrag.Enabled = false;
            this.labDrag.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(192)), ((System.Byte)(255)));
            this.labDrag.Location = new System.Drawing.Point(56, 110);
            this.labDrag.Name = "labDrag";
            this.labDrag.Size = new System.Drawing.Size(336, 4);
            this.labDrag.TabIndex = 8;
            this.labDrag.Visible = false;
            // 
            // mnuNoAB
            // 
            this.mnuNoAB.Index = 2;
            this.mnuNoAB.Text = "None";
            this.mnuNoAB.Click += new System.EventHandler(this.MnuNoABClick);
            // 
            // mnuDecPri
            // 
            this.mnuDecPri.Index = 7;
            this.mnuDecPri.Shortcut = Shortcut.F7;
            this.mnuDecPri.Text = "Decrease";
            this.mnuDecPri.Click += new System.EventHandler(this.mnuDecPri_Click);
            // 
            // toolBar1
            // 
            this.toolBar1.Cursor = System.Windows.Forms.Cursors.Default;
            this.toolBar1.ImageOffset = 1;
            this.toolBar1.Location = new System.Drawing.Point(4, 4);
            this.toolBar1.Name = "toolBar1";
            this.toolBar1.Padding = 4;
            this.toolBar1.Size = new System.Drawing.Size(336, 24);
            this.toolBar1.Spacing = 6;
            this.toolBar1.TabIndex = 7;
            this.toolBar1.TabStop = false;
            this.toolBar1.ButtonHover += new ButtonDownEventHandler(this.toolBar1_ButtonHover);
            this.toolBar1.ButtonLeave += new System.EventHandler(this.toolBar1_ButtonLeave);
            this.toolBar1.ButtonDown += new ButtonDownEventHandler(this.toolBar1_ButtonDown);
            // 
            // mnuSwiWarnDelete
            // 
            this.mnuSwiWarnDelete.Index = 8;
            this.mnuSwiWarnDelete.Text = "Warn me before deleting an item";
            this.mnuSwiWarnDelete.Click += new System.EventHandler(this.MnuSwiWarnDeleteClick);
            // 
            // mnuTopEdit
            // 
            this.mnuTopEdit.Index = 1;
            this.mnuTopEdit.MenuItems.AddRange(new MenuItem[] {
                                                                  this.mnuAddNew,
                                                                  this.mnuDelete,
                                                                  this.menuItem27,
                                                                  this.mnuEdit,
                                                                  this.mnuPri,
                                                                  this.menuItem3,
                                                                  this.SwiAuto,
                                                                  this.mnuSwiStuffAtStartup,
                                                                  this.mnuSwiWarnDelete});
            this.mnuTopEdit.Text = "&Edit";
            // 
            // menuItem8
            // 
            this.menuItem8.Index = 1;
            this.menuItem8.Text = "-";
            // 
            // PrintDiag
            // 
            this.PrintDiag.Document = this.pPrintDoc;
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 12;
            this.menuItem4.Text = "-";
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 7;
            this.menuItem5.Text = "-";
            // 
            // mnuOnTop
            // 
            this.mnuOnTop.Index = 1;
            this.mnuOnTop.Text = "Stay on top";
            this.mnuOnTop.Click += new System.EventHandler(this.mnuOnTop_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 3;
            this.menuItem1.Text = "-";
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 6;
            this.menuItem2.MenuItems.AddRange(new MenuItem[] { this.mnuABRight, this.menuItem8, this.mnuNoAB });
            this.menuItem2.Text = "Docked Toolbar";
            this.menuItem2.Visible = false;
            // 
            // mnuTrayIcon
            // 
            this.mnuTrayIcon.Index = 10;
            this.mnuTrayIcon.Text = "Tray Icon...";
            this.mnuTrayIcon.Click += new System.EventHandler(this.MnuTrayIconClick);
            // 
            // SwiAuto
            // 
            this.SwiAuto.Index = 6;
            this.SwiAuto.Text = "Enable Autosave";
            this.SwiAuto.Click += new System.EventHandler(this.SwiAutoClick);
            // 
            // mnuSavAs
            // 
            this.mnuSavAs.Index = 3;
            this.mnuSavAs.Shortcut = Shortcut.CtrlShiftS;
            this.mnuSavAs.Text = "Save &As...";
            this.mnuSavAs.Click += new System.EventHandler(this.MnuSavAsClick);
            // 
            // mnuHelp
            // 
            this.mnuHelp.Index = 3;
            this.mnuHelp.MenuItems.AddRange(new MenuItem[] {
                                                               this.mnuAbout,
                                                               this.mnuHelpContents});
            this.mnuHelp.Text = "&Help";
            // 
            // mnuPrintPreview
            // 
            this.mnuPrintPreview.Index = 11;
            this.mnuPrintPreview.Text = "Print preview...";
            this.mnuPrintPreview.Click += new System.EventHandler(this.mnuPrintPreview_Click);
            // 
            // mnuDelete
            // 
            this.mnuDelete.Index = 1;
            this.mnuDelete.Shortcut = Shortcut.CtrlK;
            this.mnuDelete.Text = "Delete item";
            this.mnuDelete.Click += new System.EventHandler(this.MnuDeleteClick);
            // 
            // panBottom
            // 
            this.panBottom.Controls.Add(this.pulSearch);
            this.panBottom.Controls.Add(this.txSearch);
            this.panBottom.Dock = DockStyle.Bottom;
            this.panBottom.Location = new System.Drawing.Point(0, 387);
            this.panBottom.Name = "panBottom";
            this.panBottom.Size = new System.Drawing.Size(344, 32);
            this.panBottom.TabIndex = 10;
            // 
            // mnuABRight
            // 
            this.mnuABRight.Index = 0;
            this.mnuABRight.Text = "Right";
            this.mnuABRight.Click += new System.EventHandler(this.MnuABRightClick);
            // 
            // mnuImp
            // 
            this.mnuImp.Index = 5;
            this.mnuImp.Text = "&Import";
            this.mnuImp.Visible = false;
            // 
            // PrintPreview
            // 
            this.PrintPreview.AutoScrollMargin = new System.Drawing.Size(0, 0);
            this.PrintPreview.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.PrintPreview.ClientSize = new System.Drawing.Size(400, 300);
            this.PrintPreview.Document = this.pPrintDoc;
            this.PrintPreview.Enabled = true;
            this.PrintPreview.Icon = ((System.Drawing.Icon)(resources.GetObject("PrintPreview.Icon")));
            this.PrintPreview.Location = new System.Drawing.Point(15, 42);
            this.PrintPreview.MinimumSize = new System.Drawing.Size(375, 250);
            this.PrintPreview.Name = "PrintPreview";
            this.PrintPreview.TransparencyKey = System.Drawing.Color.Empty;
            this.PrintPreview.Visible = false;
            // 
            // mnuIncPri
            // 
            this.mnuIncPri.Index = 8;
            this.mnuIncPri.Shortcut = Shortcut.F8;
            this.mnuIncPri.Text = "Increase";
            this.mnuIncPri.Click += new System.EventHandler(this.mnuIncPri_Click);
            // 
            // mnuSwiToolBar
            // 
            this.mnuSwiToolBar.Checked = true;
            this.mnuSwiToolBar.Index = 4;
            this.mnuSwiToolBar.Text = "Show the &ToolBars";
            this.mnuSwiToolBar.Click += new System.EventHandler(this.MnuSwiToolBarClick);
            // 
            // mnuPri
            // 
            this.mnuPri.Index = 4;
            this.mnuPri.MenuItems.AddRange(new MenuItem[] {
                                                              this.mnuPri0,
                                                              this.mnuPri1,
                                                              this.mnuPri2,
                                                              this.mnuPri3,
                                                              this.mnuPri4,
                                                              this.mnuPri5,
                                                              this.menuItem32,
                                                              this.mnuDecPri,
                                                              this.mnuIncPri,
                                                              this.menuItem23,
                                                              this.mnuPriDone});
            this.mnuPri.Text = "Priority level";
            // 
            // popDelete
            // 
            this.popDelete.Index = 2;
            this.popDelete.Text = "Delete";
            this.popDelete.Click += new System.EventHandler(this.popDelete_Click);
            // 
            // menuItem17
            // 
            this.menuItem17.Index = 1;
            this.menuItem17.Text = "-";
            // 
            // mnuPagSetup
            // 
            this.mnuPagSetup.Index = 9;
            this.mnuPagSetup.Text = "Page Setup...";
            this.mnuPagSetup.Click += new System.EventHandler(this.mnuPagSetup_Click);
            // 
            // pulSearch
            // 
            this.pulSearch.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
            this.pulSearch.FlatStyle = FlatStyle.System;
            this.pulSearch.Location = new System.Drawing.Point(268, 5);
            this.pulSearch.Name = "pulSearch";
            this.pulSearch.Size = new System.Drawing.Size(72, 21);
            this.pulSearch.TabIndex = 8;
            this.pulSearch.Text = " Search ";
            this.pulSearch.Click += new System.EventHandler(this.PulSearchClick);
            // 
            // lstSearch
            // 
            this.lstSearch.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            this.lstSearch.BorderStyle = BorderStyle.None;
            this.lstSearch.CheckBoxes = true;
            this.lstSearch.Columns.AddRange(new ColumnHeader[] {
                                                                   this.colTitle,
                                                                   this.colDetails});
            this.lstSearch.ContextMenu = this.cmToDo;
            this.lstSearch.FullRowSelect = true;
            this.lstSearch.HideSelection = false;
            this.lstSearch.Location = new System.Drawing.Point(4, 4);
            this.lstSearch.Name = "lstSearch";
            this.lstSearch.Size = new System.Drawing.Size(336, 327);
            this.lstSearch.TabIndex = 9;
            this.lstSearch.View = System.Windows.Forms.View.Details;
            this.lstSearch.Visible = false;
            this.lstSearch.VisibleChanged += new System.EventHandler(this.LstSearchVisibleChanged);
            this.lstSearch.SelectedIndexChanged += new System.EventHandler(this.LstSearchSelectedIndexChanged);
            this.lstSearch.ItemCheck += new ItemCheckEventHandler(this.LstSearchItemCheck);
            // 
            // mnuSwiPri
            // 
            this.mnuSwiPri.Checked = true;
            this.mnuSwiPri.Index = 0;
            this.mnuSwiPri.Text = "Show task priority";
            this.mnuSwiPri.Click += new System.EventHandler(this.mnuSwiPri_Click);
            // 
            // mnuFont
            // 
            this.mnuFont.Index = 9;
            this.mnuFont.Text = "&Font...";
            this.mnuFont.Click += new System.EventHandler(this.MnuFontClick);
            // 
            // ilIcons
            // 
            this.ilIcons.ColorDepth = ColorDepth.Depth16Bit;
            this.ilIcons.ImageSize = new System.Drawing.Size(16, 16);
            this.ilIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilIcons.ImageStream")));
            this.ilIcons.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // panCenter
            // 
            this.panCenter.Controls.Add(this.lstSearch);
            this.panCenter.Controls.Add(this.treeToDo);
            this.panCenter.Controls.Add(this.labDrag);
            this.panCenter.Dock = DockStyle.Fill;
            this.panCenter.Location = new System.Drawing.Point(0, 52);
            this.panCenter.Name = "panCenter";
            this.panCenter.Size = new System.Drawing.Size(344, 335);
            this.panCenter.TabIndex = 12;
            // 
            // mnuNew
            // 
            this.mnuNew.Index = 0;
            this.mnuNew.Shortcut = Shortcut.CtrlN;
            this.mnuNew.Text = "New List";
            this.mnuNew.Click += new System.EventHandler(this.MnuNewClick);
            // 
            // treeToDo
            // 
            this.treeToDo.AllowDrop = true;
            this.treeToDo.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            this.treeToDo.BackColor = System.Drawing.Color.White;
            this.treeToDo.BorderStyle = BorderStyle.None;
            this.treeToDo.CheckBoxes = true;
            this.treeToDo.ContextMenu = this.cmToDo;
            this.treeToDo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.treeToDo.FullRowSelect = true;
            this.treeToDo.HideSelection = false;
            this.treeToDo.ImageIndex = -1;
            this.treeToDo.Indent = 16;
            this.treeToDo.LabelEdit = true;
            this.treeToDo.Location = new System.Drawing.Point(4, 4);
            this.treeToDo.Name = "treeToDo";
            this.treeToDo.SelectedImageIndex = -1;
            this.treeToDo.ShowLines = false;
            this.treeToDo.Size = new System.Drawing.Size(336, 327);
            this.treeToDo.TabIndex = 0;
            this.treeToDo.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeToDo_KeyDown);
            this.treeToDo.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeToDo_MouseDown);
            this.treeToDo.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeToDo_AfterCheck);
            this.treeToDo.DragOver += new System.Windows.Forms.DragEventHandler(this.treeToDo_DragOver);
            this.treeToDo.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeToDo_DragDrop);
            this.treeToDo.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeToDoAfterSelect);
            this.treeToDo.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.TreeToDoAfterLabelEdit);
            this.treeToDo.DoubleClick += new System.EventHandler(this.treeToDo_DoubleClick);
            this.treeToDo.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeToDo_ItemDrag);
            this.treeToDo.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeToDo_DragEnter);
            this.treeToDo.DragLeave += new System.EventHandler(this.treeToDo_DragLeave);
            // 
            // mnuSave
            // 
            this.mnuSave.Index = 2;
            this.mnuSave.Shortcut = Shortcut.CtrlS;
            this.mnuSave.Text = "&Save";
            this.mnuSave.Click += new System.EventHandler(this.MnuSaveClick);
            // 
            // colTitle
            // 
            this.colTitle.Text = "Title";
            this.colTitle.Width = 130;
            // 
            // popDetails
            // 
            this.popDetails.Index = 0;
            this.popDetails.Text = "Details";
            this.popDetails.Click += new System.EventHandler(this.mnuProp_Click);
            // 
            // mnuSepImpExp
            // 
            this.mnuSepImpExp.Index = 4;
            this.mnuSepImpExp.Text = "-";
            this.mnuSepImpExp.Visible = false;
            // 
            // ilToolBar
            // 
            this.ilToolBar.ColorDepth = ColorDepth.Depth32Bit;
            this.ilToolBar.ImageSize = new System.Drawing.Size(16, 16);
            this.ilToolBar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilToolBar.ImageStream")));
            this.ilToolBar.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // labDate
            // 
            this.labDate.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.labDate.BackColor = System.Drawing.Color.Honeydew;
            this.labDate.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labDate.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.labDate.ForeColor = System.Drawing.Color.Black;
            this.labDate.Location = new System.Drawing.Point(4, 28);
            this.labDate.Name = "labDate";
            this.labDate.Size = new System.Drawing.Size(336, 22);
            this.labDate.TabIndex = 4;
            this.labDate.Text = "ASDASDASDASD";
            this.labDate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labDate.UseMnemonic = false;
            this.labDate.Click += new System.EventHandler(this.LabDateClick);
            // 
            // fontdiag
            // 
            this.fontdiag.Font = new System.Drawing.Font("Verdana", 8.25F);
            // 
            // menuItem32
            // 
            this.menuItem32.Index = 6;
            this.menuItem32.Text = "-";
            // 
            // mnuView
            // 
            this.mnuView.Index = 2;
            this.mnuView.MenuItems.AddRange(new MenuItem[] {
                                                               this.mnuSwiPri,
                                                               this.mnuOnTop,
                                                               this.mnuProp,
                                                               this.menuItem1,
                                                               this.mnuSwiToolBar,
                                                               this.mnuSwiSearchBar,
                                                               this.menuItem2,
                                                               this.menuItem5,
                                                               this.mnuViewImminent,
                                                               this.mnuFont,
                                                               this.mnuTrayIcon});
            this.mnuView.Text = "&View";
            // 
            // pMenu
            // 
            this.pMenu.MenuItems.AddRange(new MenuItem[] {
                                                             this.mnuFile,
                                                             this.mnuTopEdit,
                                                             this.mnuView,
                                                             this.mnuHelp});
            // 
            // mnuSepPrint
            // 
            this.mnuSepPrint.Index = 8;
            this.mnuSepPrint.Text = "-";
            // 
            // mnuEdit
            // 
            this.mnuEdit.Index = 3;
            this.mnuEdit.Shortcut = Shortcut.F2;
            this.mnuEdit.Text = "Edit item title";
            this.mnuEdit.Click += new System.EventHandler(this.mnuEdit_Click);
            // 
            // mnuPlugins
            // 
            this.mnuPlugins.Index = 7;
            this.mnuPlugins.Text = "Plugins...";
            this.mnuPlugins.Click += new System.EventHandler(this.mnuPlugins_Click);
            // 
            // mnuViewImminent
            // 
            this.mnuViewImminent.Index = 8;
            this.mnuViewImminent.Shortcut = Shortcut.F9;
            this.mnuViewImminent.Text = "Stuff to do";
            this.mnuViewImminent.Click += new System.EventHandler(this.MnuViewImminentClick);
            // 
            // mnuAddNew
            // 
            this.mnuAddNew.Index = 0;
            this.mnuAddNew.Shortcut = Shortcut.F3;
            this.mnuAddNew.Text = "Add new item";
            this.mnuAddNew.Click += new System.EventHandler(this.mnuAddNew_Click);
            // 
            // printSetup
            // 
            this.printSetup.Document = this.pPrintDoc;
            this.printSetup.MinMargins = new System.Drawing.Printing.Margins(1, 1, 1, 1);
            // 
            // menuItem27
            // 
            this.menuItem27.Index = 2;
            this.menuItem27.Text = "-";
            // 
            // mnuQuit
            // 
            this.mnuQuit.Index = 13;
            this.mnuQuit.Shortcut = Shortcut.AltF4;
            this.mnuQuit.Text = "&Quit";
            this.mnuQuit.Click += new System.EventHandler(this.mnuQuit_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 5;
            this.menuItem3.Text = "-";
            // 
            // menuItem23
            // 
            this.menuItem23.Index = 9;
            this.menuItem23.Text = "-";
            // 
            // mnuHelpContents
            // 
            this.mnuHelpContents.Index = 1;
            this.mnuHelpContents.Text = "&Contents...";
            this.mnuHelpContents.Shortcut = Shortcut.F1;
            this.mnuHelpContents.Click += new System.EventHandler(this.MnuHelpContentsClick);
            // 
            // panTop
            // 
            this.panTop.Controls.Add(this.labDate);
            this.panTop.Controls.Add(this.toolBar1);
            this.panTop.Dock = DockStyle.Top;
            this.panTop.Location = new System.Drawing.Point(0, 0);
            this.panTop.Name = "panTop";
            this.panTop.Size = new System.Drawing.Size(344, 52);
            this.panTop.TabIndex = 11;
            // 
            // mnuExp
            // 
            this.mnuExp.Index = 6;
            this.mnuExp.Text = "&Export";
            this.mnuExp.Visible = false;
            // 
            // pPrintDoc
            // 
            this.pPrintDoc.DocumentName = "To Do";
            this.pPrintDoc.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.pPrintDoc_PrintPage);
            this.pPrintDoc.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.pPrintDoc_BeginPrint);
            // 
            // mnuProp
            // 
            this.mnuProp.Index = 2;
            this.mnuProp.Shortcut = Shortcut.F4;
            this.mnuProp.Text = "View details";
            this.mnuProp.Click += new System.EventHandler(this.mnuProp_Click);
            // 
            // mnuSwiStuffAtStartup
            // 
            this.mnuSwiStuffAtStartup.Index = 7;
            this.mnuSwiStuffAtStartup.Text = "Show stuff to do at startup";
            this.mnuSwiStuffAtStartup.Click += new System.EventHandler(this.MnuSwiStuffAtStartupClick);
            // 
            // ilPri
            // 
            this.ilPri.ImageSize = new System.Drawing.Size(16, 16);
            this.ilPri.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilPri.ImageStream")));
            this.ilPri.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // mnuLoad
            // 
            this.mnuLoad.Index = 1;
            this.mnuLoad.Shortcut = Shortcut.CtrlO;
            this.mnuLoad.Text = "Open...";
            this.mnuLoad.Click += new System.EventHandler(this.MnuLoadClick);
            // 
            // cmToDo
            // 
            this.cmToDo.MenuItems.AddRange(new MenuItem[] {
                                                              this.popDetails,
                                                              this.menuItem17,
                                                              this.popDelete});
            // 
            // mnuFile
            // 
            this.mnuFile.Index = 0;
            this.mnuFile.MenuItems.AddRange(new MenuItem[] {
                                                               this.mnuNew,
                                                               this.mnuLoad,
                                                               this.mnuSave,
                                                               this.mnuSavAs,
                                                               this.mnuSepImpExp,
                                                               this.mnuImp,
                                                               this.mnuExp,
                                                               this.mnuPlugins,
                                                               this.mnuSepPrint,
                                                               this.mnuPagSetup,
                                                               this.mnuPrint,
                                                               this.mnuPrintPreview,
                                                               this.menuItem4,
                                                               this.mnuQuit});
            this.mnuFile.Text = "&File";
            // 
            // mnuPriDone
            // 
            this.mnuPriDone.Index = 10;
            this.mnuPriDone.Text = "Done";
            this.mnuPriDone.Click += new System.EventHandler(this.mnuPriDone_Click);
            // 
            // mnuPri5
            // 
            this.mnuPri5.Index = 5;
            this.mnuPri5.Shortcut = Shortcut.Ctrl5;
            this.mnuPri5.Text = "5 - Lowest";
            this.mnuPri5.Click += new System.EventHandler(this.mnuPri5_Click);
            // 
            // mnuPri4
            // 
            this.mnuPri4.Index = 4;
            this.mnuPri4.Shortcut = Shortcut.Ctrl4;
            this.mnuPri4.Text = "4 - Low";
            this.mnuPri4.Click += new System.EventHandler(this.mnuPri4_Click);
            // 
            // mnuPri3
            // 
            this.mnuPri3.Index = 3;
            this.mnuPri3.Shortcut = Shortcut.Ctrl3;
            this.mnuPri3.Text = "3 - Medium";
            this.mnuPri3.Click += new System.EventHandler(this.mnuPri3_Click);
            // 
            // mnuPri2
            // 
            this.mnuPri2.Index = 2;
            this.mnuPri2.Shortcut = Shortcut.Ctrl2;
            this.mnuPri2.Text = "2 - High";
            this.mnuPri2.Click += new System.EventHandler(this.mnuPri2_Click);
            // 
            // mnuPri1
            // 
            this.mnuPri1.Index = 1;
            this.mnuPri1.Shortcut = Shortcut.Ctrl1;
            this.mnuPri1.Text = "1 - Higher";
            this.mnuPri1.Click += new System.EventHandler(this.mnuPri1_Click);
            // 
            // mnuPri0
            // 
            this.mnuPri0.Index = 0;
            this.mnuPri0.Shortcut = Shortcut.Ctrl0;
            this.mnuPri0.Text = "0 - Critical";
            this.mnuPri0.Click += new System.EventHandler(this.mnuPri0_Click);
            // 
            // mnuAbout
            //  
            this.mnuAbout.Index = 0;
            this.mnuAbout.Text = "About...";
            this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
            // 
            // mnuSwiSearchBar
            // 
            this.mnuSwiSearchBar.Checked = true;
            this.mnuSwiSearchBar.Index = 5;
            this.mnuSwiSearchBar.Text = "Show the &SearchBar";
            this.mnuSwiSearchBar.Click += new System.EventHandler(this.MnuSwiSearchBarClick);
            // 
            // frmMain
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(344, 419);
            this.Controls.Add(this.panCenter);
            this.Controls.Add(this.panTop);
            this.Controls.Add(this.panBottom);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.pMenu;
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "garlevan\'s ToDo";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FrmMainClosing);
            this.Load += new System.EventHandler(this.FrmMainLoad);
            this.VisibleChanged += new System.EventHandler(this.FrmMainVisibleChanged);
            this.panBottom.ResumeLayout(false);
            this.panCenter.ResumeLayout(false);
            this.panTop.ResumeLayout(false);
            this.ResumeLayout(false);

        }


        #endregion


        private void Ni_Click(object sender, EventArgs e)
        {
            // Toggles the window: hides it when it is shown, otherwise shows and activates it.
            // WndProc also calls this for the hot key.
            if (this.Visible)
            {
                this.Hide();
            }
            else
            {
                this.Show();
                this.Activate();
            }
        }

        internal void SetNotifyIcon(Icon parIcon)
        {
            this.Ni.Icon = parIcon;
        }

        internal void SetNotifyIcon(int parIndex)
        {
            // Converts the chosen image into a tray icon and records its index in the config row,
            // which must already exist.
            Bitmap bmp = (Bitmap)this.ilIcons.Images[parIndex];
            this.SetNotifyIcon(Icon.FromHandle(bmp.GetHicon()));
            this.pDsCfg.Tables["data"].Rows[0]["IconIndex"] = parIndex;
        }

        internal int GetNotifyIcon()
        {
            // Reads the stored IconIndex through Utility.OtI; pInitUser compares it with the image
            // count before using it.
            return Utility.OtI(this.pDsCfg.Tables["data"].Rows[0]["IconIndex"]);
        }

        #region Event functions
        private void toolBar1_ButtonHover(object sender, ButtonEventArgs e)
        {
            // Hovering over a button shows its description in the date label.
            this.labDate.Text = e.Button.Des;
        }

        private void toolBar1_ButtonLeave(object sender, EventArgs e)
        {
            this.labDate.Text = DateTime.Now.ToLongDateString();
        }

        private void toolBar1_ButtonDown(object sender, ButtonEventArgs e)
        {
            // Dispatches on the image index that the constructor gave each button.
            switch (e.Button.Img)
            {
                case 0:
                    this.pSaveFile(false);
                    break;
                case 2:
                    this.pLoadFile();
                    break;
                case 4:
                    this.AddNode();
                    break;
                case 6:
                    this.pDelNode();
                    break;
                case 8:
                    this.pMovUp();
                    break;
                case 10:
                    this.pMovDown();
                    break;
                case 12:
                    this.pMovRight();
                    break;
                case 14:
                    this.pMovLeft();
                    break;
                case 16:
                    // The menu handlers are reused here with a null sender.
                    this.mnuEdit_Click(null, EventArgs.Empty);
                    break;
                case 18:
                    this.mnuProp_Click(null, EventArgs.Empty);
                    break;
                default:
                    break;
            }
        }

        private void TreeToDoAfterSelect(object sender, TreeViewEventArgs e)
        {
            // Plugins are told of the new selection, or that there is none.
            if (this.treeToDo.SelectedNode != null)
            {
                ToDoItem tdi = (ToDoItem)this.treeToDo.SelectedNode.Tag;
                this.pComunicator.OnSelectedItemChanged(tdi);
            }
            else
            {
                this.pComunicator.OnSelectedItemChanged(null);
            }
        }

        private void TreeToDoAfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // The node takes the new text only after this event; a null Label leaves the title as it is.
            ((ToDoItem)e.Node.Tag).Row["Title"] = e.Label ?? e.Node.Text;
            ((ToDoItem)e.Node.Tag).Title = e.Label ?? e.Node.Text;
            this.pComunicator.OnSelectedItemModified();
        }

        private void treeToDo_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // The dragged node itself is the drag data, which treeToDo_DragDrop reads back.
            this.treeToDo.DoDragDrop(e.Item, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Scroll);
        }

        private void treeToDo_DragOver(object sender, DragEventArgs e)
        {
            // The drop marker follows the pointer: it is placed 2 pixels above the node under the
            // pointer, offset by the tree's top within the center panel.
            System.Drawing.Point tmpPoint = this.treeToDo.PointToClient(new Point(e.X, e.Y));
            TreeNode nd = this.treeToDo.GetNodeAt(tmpPoint);
            if (nd != null)
                this.labDrag.Location = new System.Drawing.Point(4, nd.Bounds.Y + this.treeToDo.Top - 2);
        }

        private void treeToDo_DragDrop(object sender, DragEventArgs e)
        {
            TreeNode tmpN, nd;
            int shift = 0;

            this.labDrag.Visible = false;

            // Only a TreeNode payload is handled; other drops are ignored.
            nd = (TreeNode)e.Data.GetData(typeof(TreeNode));
            if (nd != null)
            {
                tmpN = this.treeToDo.GetNodeAt(this.treeToDo.PointToClient(new Point(e.X, e.Y)));

                // Dropping below the last node puts the item after the last root node.
                if (tmpN == null)
                {
                    shift = 1;
                    tmpN = this.treeToDo.Nodes[this.treeToDo.Nodes.Count - 1];
                }

                this.pMoveRelative(nd, tmpN, shift);
            }
        }

        private void treeToDo_DragEnter(object sender, DragEventArgs e)
        {
            // Every drag into the tree is accepted as a move, and the marker is brought in front
            // of the tree.
            e.Effect = DragDropEffects.Move;
            this.labDrag.BringToFront();
            this.labDrag.Visible = true;
        }

        private void treeToDo_DragLeave(object sender, EventArgs e)
        {
            this.labDrag.Visible = false;
        }

        private void treeToDo_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (e.Node.Checked)
            {
                // Done items turn gray and are struck through. The face and size come from the
                // node's own font, and the style from the dialog's font.
                e.Node.ForeColor = System.Drawing.Color.Gray;
                e.Node.NodeFont = new Font(e.Node.NodeFont.FontFamily, e.Node.NodeFont.Size,
                    this.fontdiag.Font.Style | System.Drawing.FontStyle.Strikeout);
            }
            else
            {
                // Items that are no longer done go back to their priority color, or to black when
                // priority display is off.
                if (Utility.SwiPri)
                    e.Node.ForeColor = ((ToDoItem)e.Node.Tag).GetColor();
                else
                    e.Node.ForeColor = System.Drawing.Color.Black;

                e.Node.NodeFont = new Font(e.Node.NodeFont.FontFamily, e.Node.NodeFont.Size, this.fontdiag.Font.Style);
            }
            // Skips the plugin notification while no communicator exists.
            if (this.pComunicator != null)
            {
                this.pComunicator.OnSelectedItemModified();
            }
        }

        /// <summary>
        /// Ctrl+arrows in the tree go to treeToDo_KeyDown before the tree sees them: Mono's TreeView
        /// moves the selection for an arrow key, Ctrl held or not, before it raises KeyDown.
        /// An error in a command started by its shortcut goes to Application.ThreadException: Mono's
        /// message loop calls ProcessCmdKey outside the handler that raises that event.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            try
            {
                switch (keyData)
                {
                    case Keys.Control | Keys.Left:
                    case Keys.Control | Keys.Up:
                    case Keys.Control | Keys.Down:
                    case Keys.Control | Keys.Right:
                        if (this.treeToDo.Focused)
                        {
                            this.treeToDo_KeyDown(this.treeToDo, new KeyEventArgs(keyData));
                            return true;
                        }
                        break;
                }
                return base.ProcessCmdKey(ref msg, keyData);
            }
            catch (Exception ex)
            {
                // A caught error counts as handled, so the key is not processed any further.
                Application.OnThreadException(ex);
                return true;
            }
        }

        private void treeToDo_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Ctrl with an arrow moves the selected node; Ctrl with plus or minus, on either the
            // main keys or the keypad, raises or lowers its priority.
            if (e.Control)
            {
                switch (e.KeyCode)
                {
                    case System.Windows.Forms.Keys.Left:
                        this.pMovLeft();
                        break;
                    case System.Windows.Forms.Keys.Up:
                        this.pMovUp();
                        break;
                    case System.Windows.Forms.Keys.Down:
                        this.pMovDown();
                        break;
                    case System.Windows.Forms.Keys.Right:
                        this.pMovRight();
                        break;
                    case System.Windows.Forms.Keys.Add:
                    case System.Windows.Forms.Keys.Oemplus:
                        // The handlers ignore their arguments, so null is passed.
                        mnuIncPri_Click(null, null);
                        break;
                    case System.Windows.Forms.Keys.Subtract:
                    case System.Windows.Forms.Keys.OemMinus:
                        mnuDecPri_Click(null, null);
                        break;
                    default:
                        break;
                }
            }
        }

        private void treeToDo_DoubleClick(object sender, EventArgs e)
        {
            if (this.treeToDo.SelectedNode != null)
            {
                // Double-clicking opens the item's title for editing.
                this.treeToDo.SelectedNode.BeginEdit();
            }
        }

        private void mnuOnTop_Click(object sender, EventArgs e)
        {
            // Toggles TopMost and keeps the menu check in step; FrmMainClosing saves the value as
            // OnTop.
            this.TopMost = !this.TopMost;
            this.mnuOnTop.Checked = this.TopMost;
        }

        private void mnuAbout_Click(object sender, EventArgs e)
        {
            frmAbout tmpFrm = new frmAbout();
            // Dialogs copy TopMost, so a topmost main window does not hide them.
            tmpFrm.TopMost = this.TopMost;
            tmpFrm.ShowDialog(this);
        }

        private void mnuAddNew_Click(object sender, EventArgs e)
        {
            this.AddNode();
        }

        private void mnuEdit_Click(object sender, EventArgs e)
        {
            if (this.treeToDo.SelectedNode != null)
                this.treeToDo.SelectedNode.BeginEdit();
        }

        private void mnuDecPri_Click(object sender, EventArgs e)
        {
            // Priority numbers run from 0 (critical) to 5 (lowest), so decreasing the priority
            // adds 1 here, and mnuIncPri_Click subtracts 1.
            if (this.treeToDo.SelectedNode != null)
            {
                ((ToDoItem)this.treeToDo.SelectedNode.Tag).Priority += 1;
                this.pComunicator.OnSelectedItemModified();
            }
        }

        private void mnuIncPri_Click(object sender, EventArgs e)
        {
            if (this.treeToDo.SelectedNode != null)
            {
                ((ToDoItem)this.treeToDo.SelectedNode.Tag).Priority -= 1;
                this.pComunicator.OnSelectedItemModified();
            }
        }

        private void mnuPrintPreview_Click(object sender, EventArgs e)
        {
            // Printing reads the table, so the row counter is reset and the table is rebuilt from
            // the tree first.
            this.pPrintRowAt = 0;
            this.pSaveFile(false, false);
            try
            {
                // The preview opens only when a printer is installed; the same message is shown
                // when the check or the preview throws.
                if (PrinterSettings.InstalledPrinters.Count > 0)
                {
                    this.PrintPreview.ShowDialog();
                }
                else
                {
                    MessageBox.Show("No printer found. You may need to install a new printer.", this.Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch
            {
                MessageBox.Show("No printer found. You may need to install a new printer.", this.Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        private void MnuPrintClick(object sender, EventArgs e)
        {
            this.pPrintRowAt = 0;
            this.pSaveFile(false, false);
            if (this.PrintDiag.ShowDialog() == DialogResult.OK)
            {
                // Mono's print preview leaves its own controller on the document; print to the printer again,
                // through a controller that the next preview replaces (it keeps a PrintControllerWithStatusDialog).
                pPrintDoc.PrintController = new StandardPrintController();
                pPrintDoc.Print();
            }
        }

        private void pPrintDoc_BeginPrint(System.Object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            // Each print job starts from the first row, also one started again from the preview
            // window.
            this.pPrintRowAt = 0;
        }

        private void pPrintDoc_PrintPage(System.Object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            // Prints the table row by row from pPrintRowAt, one line per row at the tree font's
            // height, indented by one line height per level. For example, with a height of 14, a
            // level-2 row starts 28 units right of the margin.
            Font fnt = this.treeToDo.Font;
            float height = fnt.GetHeight(e.Graphics);

            float top = e.MarginBounds.Top;
            float left = e.MarginBounds.Left;
            int i;
            for (i = this.pPrintRowAt; i < this.pDS.Tables["todo"].Rows.Count; i++)
            {
                DataRow row = this.pDS.Tables["todo"].Rows[i];

                // The brush color comes from the row's done flag and priority, and the brush is
                // disposed once the title is drawn.
                SolidBrush printColBrush = new SolidBrush(ToDoItem.GetPrintColor(Utility.OtB(row["Checked"]), (int)row["Priority"]));
                int lvl = (int)row["Level"];
                left = e.MarginBounds.Left + height * lvl;
                // Every row gets a hollow box one third of a line high, placed one third of a line
                // in from the row's left edge.
                e.Graphics.DrawRectangle(Pens.Black, left + height / 3, top + height / 3, height / 3, height / 3);

                // Done rows are struck through with a gray line at mid-height, running from the
                // box to the end of the title.
                if (Utility.OtB(row["Checked"]))
                    e.Graphics.DrawLine(Pens.Gray, left, top + height / 2,
                        left + height + e.Graphics.MeasureString(row["Title"].ToString(), fnt).Width, top + height / 2);

                e.Graphics.DrawString(row["Title"].ToString(), fnt, printColBrush, left + height, top);
                printColBrush.Dispose();

                top += height;

                // Once a line reaches the bottom margin, the next page starts at the following
                // row, and more pages are requested only if rows remain. If the loop ends first,
                // HasMorePages stays false and the job ends.
                if (top >= e.MarginBounds.Bottom)
                {
                    pPrintRowAt = i + 1;
                    e.HasMorePages = pPrintRowAt < this.pDS.Tables["todo"].Rows.Count;
                    return;
                }

            }
        }

        private void mnuQuit_Click(object sender, EventArgs e)
        {
            // Closing runs FrmMainClosing, which saves the settings.
            this.Close();
        }

        private void mnuPagSetup_Click(object sender, EventArgs e)
        {
            try
            {
                // The same printer check as for print preview.
                if (PrinterSettings.InstalledPrinters.Count > 0)
                {
                    printSetup.ShowDialog();
                }
                else
                {
                    MessageBox.Show("No printer found. You may need to install a new printer.", this.Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch
            {
                MessageBox.Show("No printer found. You may need to install a new printer.", this.Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void mnuPri0_Click(object sender, EventArgs e)
        {
            // The six priority entries set the priority number directly, from 0 to 5.
            this.pSetPri(0);
        }

        private void mnuPri1_Click(object sender, EventArgs e)
        {
            this.pSetPri(1);
        }

        private void mnuPri2_Click(object sender, EventArgs e)
        {
            this.pSetPri(2);
        }

        private void mnuPri3_Click(object sender, EventArgs e)
        {
            this.pSetPri(3);
        }

        private void mnuPri4_Click(object sender, EventArgs e)
        {
            this.pSetPri(4);
        }

        private void mnuPri5_Click(object sender, EventArgs e)
        {
            this.pSetPri(5);
        }

        private void mnuPriDone_Click(object sender, EventArgs e)
        {
            if (this.treeToDo.SelectedNode != null)
            {
                // Done is the check mark; treeToDo_AfterCheck restyles the node.
                this.treeToDo.SelectedNode.Checked = true;
            }

        }

        private void popDelete_Click(object sender, EventArgs e)
        {
            this.pDelNode();
        }

        private void treeToDo_MouseDown(object sender, MouseEventArgs e)
        {
            // A right click first selects the node under the pointer, so the context menu acts on
            // that node.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                TreeNode tmpNode = this.treeToDo.GetNodeAt(new System.Drawing.Point(e.X, e.Y));
                if (tmpNode != null)
                {
                    this.treeToDo.SelectedNode = tmpNode;
                }
            }
        }

        private void mnuSwiPri_Click(object sender, EventArgs e)
        {
            // Toggles priority colors and recolors every node in the tree.
            this.mnuSwiPri.Checked = !this.mnuSwiPri.Checked;
            Utility.SwiPri = this.mnuSwiPri.Checked;
            foreach (TreeNode n in this.treeToDo.Nodes)
            {
                this.pSetCol(n);
            }
        }

        private void mnuProp_Click(object sender, EventArgs e)
        {
            if (this.treeToDo.SelectedNode != null)
            {
                // The details window is not modal; it receives the communicator, the plugin list
                // and the selected item.
                frmProperties tmpFrm = new frmProperties(this.pComunicator, this.pPlugins);
                tmpFrm.ToDoItem = (ToDoItem)this.treeToDo.SelectedNode.Tag;
                tmpFrm.TopMost = this.TopMost;
                tmpFrm.frmParent = this;
                tmpFrm.Show();
            }
        }

        private void MnuSaveClick(object sender, EventArgs e)
        {
            this.pSaveFile(false);
        }

        private void MnuNewClick(object sender, EventArgs e)
        {
            this.pNew();
        }

        private void MnuSavAsClick(object sender, EventArgs e)
        {
            this.pSaveFile(true);
        }

        private void MnuLoadClick(object sender, EventArgs e)
        {
            this.pLoadFile();
        }

        private void MnuDeleteClick(object sender, EventArgs e)
        {
            this.pDelNode();
        }

        private void LstSearchVisibleChanged(object sender, EventArgs e)
        {
            // While results are shown, the search button reads Back.
            if (this.lstSearch.Visible)
                this.pulSearch.Text = "Back";
            else
                this.pulSearch.Text = "Search";
        }

        private void LstSearchSelectedIndexChanged(object sender, EventArgs e)
        {
            // Selecting a result selects its node in the tree and tells plugins about it.
            if (this.lstSearch.SelectedItems.Count > 0)
            {
                this.treeToDo.SelectedNode = ((ToDoItem)this.lstSearch.SelectedItems[0].Tag).Node;
                this.pComunicator.OnSelectedItemChanged((ToDoItem)this.lstSearch.SelectedItems[0].Tag);
            }

        }

        protected TreeNode pFindNode(TreeNode parNode, int parID)
        {
            // Searches depth-first from one node for a matching numeric ID, and returns null when
            // nothing matches; callers run it over each root node.
            if (((ToDoItem)parNode.Tag).ID == parID)
                return parNode;

            foreach (TreeNode n in parNode.Nodes)
            {
                TreeNode x = this.pFindNode(n, parID);
                if (x != null)
                    return x;
            }
            return null;
        }

        protected TreeNode pFindNode(TreeNode parNode, Guid parID)
        {
            // The same search, matching the Guid instead of the ID.
            if (((ToDoItem)parNode.Tag).Guid == parID)
                return parNode;

            foreach (TreeNode n in parNode.Nodes)
            {
                TreeNode x = this.pFindNode(n, parID);
                if (x != null)
                    return x;
            }
            return null;
        }

        private void PulSearchClick(object sender, EventArgs e)
        {
            // Back hides the results; otherwise a non-empty search text starts a search.
            if (this.lstSearch.Visible)
                this.lstSearch.Visible = false;
            else
            {
                if (this.txSearch.Text != "")
                {
                    // The table is rebuilt from the tree, so the search sees the current titles
                    // and details.
                    this.pSaveFile(false, false);
                    DataRow[] dr;
                    // Matches the text anywhere in the title or the plain details, passed through
                    // Utility.S4SQL first. Results are sorted by Checked, so open items come
                    // before done ones.
                    dr = pDS.Tables["ToDo"].Select(
                        string.Format("(Title LIKE '%{0}%') OR (SimpleExtendedText LIKE '%{0}%') ",
                        Utility.S4SQL(this.txSearch.Text)),
                        "Checked");
                    // With no match, the result list keeps its old contents and stays hidden.
                    if (dr.Length > 0)
                    {
                        this.lstSearch.Items.Clear();
                        foreach (DataRow d in dr)
                        {
                            ListViewItem li = new ListViewItem(d["Title"].ToString());
                            string s = d["SimpleExtendedText"].ToString();
                            // Long details are cut to 30 characters, 27 kept plus "..."; for
                            // example, a 40-character text shows its first 27 characters.
                            if (s.Length > 30) s = s.Substring(0, 27) + "...";
                            li.SubItems.Add(s);
                            this.lstSearch.Items.Add(li);
                            // Each row carries its item's Guid, so every result is linked back to
                            // its tree node and item, from which it takes its check state and
                            // color.
                            foreach (TreeNode n in this.treeToDo.Nodes)
                            {
                                TreeNode tmpNode = this.pFindNode(n, (Guid)d["Guid"]);
                                if (tmpNode != null)
                                {
                                    li.Tag = tmpNode.Tag;
                                    li.Checked = tmpNode.Checked;
                                    li.SubItems[0].ForeColor = ((ToDoItem)tmpNode.Tag).GetColor();
                                    li.SubItems[1].ForeColor = System.Drawing.Color.Gray;
                                    break;
                                }
                            }
                        }
                        this.lstSearch.Visible = true;
                    }
                }
            }
        }

        private void LstSearchItemCheck(object o, ItemCheckEventArgs e)
        {
            // ItemCheck fires before the change, so the new state is read from NewValue and passed
            // on to the item's Done flag.
            if (this.lstSearch.Items[e.Index].Tag != null)
                ((ToDoItem)this.lstSearch.Items[e.Index].Tag).Done = (e.NewValue == CheckState.Checked);
            // Checked results are struck through and gray; unchecked ones get the list font back
            // and their item's color.
            if (e.NewValue == CheckState.Checked)
            {
                this.lstSearch.Items[e.Index].Font =
                    new Font(this.lstSearch.Font.FontFamily, this.lstSearch.Font.Size, this.lstSearch.Font.Style
                    | System.Drawing.FontStyle.Strikeout);
                this.lstSearch.Items[e.Index].ForeColor = System.Drawing.Color.Gray;
            }
            else
            {
                this.lstSearch.Items[e.Index].Font = this.lstSearch.Font;
                this.lstSearch.Items[e.Index].ForeColor = ((ToDoItem)this.lstSearch.Items[e.Index].Tag).GetColor();
            }
        }

        private void FrmMainLoad(object sender, EventArgs e)
        {
            // With SafeStart set, config.xml is not read; the config row is only created, because
            // other code writes to it.
            if (!SafeStart)
            {
                this.pInitUser();
                // Called with null arguments to tell plugins about the first selection; the
                // handler reads only the tree.
                TreeToDoAfterSelect(null, null);
            }
            else
                this.pCfgRow();
            // With Hidden set, the form starts invisible.
            this.Visible = !this.Hidden;
        }

        private void FrmMainClosing(object sender, CancelEventArgs e)
        {
            bool swiWriteCfg = true;
            DataRow row;
            // Takes or creates row 0, as pCfgRow does.
            if (this.pDsCfg.Tables["data"].Rows.Count > 0)
            {
                row = this.pDsCfg.Tables["data"].Rows[0];
            }
            else
            {
                row = this.pDsCfg.Tables["data"].NewRow();
                this.pDsCfg.Tables["data"].Rows.Add(row);
            }

            // Position and size are saved only in the normal window state, so a minimized window
            // does not overwrite the saved bounds.
            if (WindowState == FormWindowState.Maximized)
            {
                row["Maximized"] = true;
            }
            else
            {
                if (WindowState == FormWindowState.Normal)
                {
                    row["x"] = Location.X;
                    row["y"] = Location.Y;
                    row["w"] = Size.Width;
                    row["h"] = Size.Height;
                }
                row["Maximized"] = false;
            }
            row["OnTop"] = TopMost;
            row["ShowPriority"] = Utility.SwiPri;
            row["ShowToolBar"] = this.mnuSwiToolBar.Checked;
            row["ShowSearchBar"] = this.mnuSwiSearchBar.Checked;
            // Column lookup in a DataRow ignores case, so this fills the Autosave column.
            row["AutoSave"] = this.SwiAuto.Checked;
            row["StuffAtStart"] = this.mnuSwiStuffAtStartup.Checked;
            row["WarnBeforeDeleting"] = this.mnuSwiWarnDelete.Checked;
            row["DtlsSizeX"] = this.pDetailsWndSize.Width;
            row["DtlsSizeY"] = this.pDetailsWndSize.Height;
            row["FontName"] = this.fontdiag.Font.Name;
            row["FontSize"] = this.fontdiag.Font.Size;
            row["FontStyle"] = (int)this.fontdiag.Font.Style;


            // With SafeStart set, the user chooses whether these settings replace config.xml.
            if (this.SafeStart)
                if (MessageBox.Show("Do you want to save your new ToDo settings?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    swiWriteCfg = false;

            // The settings are written first. With autosave on, the list is saved afterwards,
            // which asks for a name if the list has none.
            if (swiWriteCfg) this.pDsCfg.WriteXml(this.pCfgFile);
            if (this.SwiAuto.Checked)
                this.pSaveFile(false);

            this.pUnregisterHK();
            // The tray icon leaves the tray now: under Mono a shown one is removed by its finalizer
            // at shutdown, which crashes or hangs.
            this.Ni.Visible = false;
            // When a bar is registered, RegisterBar is called once more before the form closes, as
            // the None menu item does.
            if (AppBar.fBarRegistered)
                AppBar.RegisterBar(this);
        }

        private void MnuSwiToolBarClick(object sender, EventArgs e)
        {
            this.mnuSwiToolBar.Checked = !this.mnuSwiToolBar.Checked;
            // Toggling a bar lays out the client area again.
            this.pUpdateClientArea();
        }

        private void MnuSwiSearchBarClick(object sender, EventArgs e)
        {
            this.mnuSwiSearchBar.Checked = !this.mnuSwiSearchBar.Checked;
            this.pUpdateClientArea();
        }

        private void MnuABRightClick(object sender, EventArgs e)
        {
            AppBar.RegisterBar(this);
        }

        private void MnuNoABClick(object sender, EventArgs e)
        {
            if (AppBar.fBarRegistered)
                AppBar.RegisterBar(this);
        }

        private void SwiAutoClick(object sender, EventArgs e)
        {
            // Only changes the check mark; FrmMainClosing reads it.
            this.SwiAuto.Checked = !this.SwiAuto.Checked;
        }

        private void MnuSwiStuffAtStartupClick(object sender, EventArgs e)
        {
            this.mnuSwiStuffAtStartup.Checked = !this.mnuSwiStuffAtStartup.Checked;
        }

        private void MnuViewImminentClick(object sender, EventArgs e)
        {
            // The stuff-to-do window works on the live tree and follows the main window's TopMost.
            frmImminent tmpFrm = new frmImminent();
            tmpFrm.Tree = this.treeToDo;
            tmpFrm.TopMost = this.TopMost;
            tmpFrm.Show();
        }

        private void LabDateClick(object sender, EventArgs e)
        {
            this.MnuViewImminentClick(sender, e);
        }

        private void MnuSwiWarnDeleteClick(object sender, EventArgs e)
        {
            this.mnuSwiWarnDelete.Checked = !this.mnuSwiWarnDelete.Checked;
        }

        private void mnuPlugins_Click(object sender, EventArgs e)
        {
            frmPlugins tmpFrm = new frmPlugins();
            // The plugins window edits the config table directly. pLoadPlugins, which reads that
            // table, runs only from pInitUser, so changes take effect at the next start.
            tmpFrm.Apri(this.pDsCfg.Tables["plugins"], this.TopMost);
        }
        #endregion Event functions

        #region Events to Plugins

        private void pComunicator_GettingToDoItems(object sender, EventArgs e)
        {
            // Plugins receive the table rebuilt from the current tree.
            this.pSaveFile(false, false);
            this.pComunicator.ToDoItems = pDS.Tables["todo"];
        }

        private void pComunicator_LoadDT(object sender, EventArgs e)
        {
            // The sender is the table to load. Its rows are added to the existing tree, which is
            // not cleared here.
            this.pLoadBuffer((DataTable)sender);
        }

        private void pComunicator_LoadCommand(object sender, ToDo.Plugin.TagEventArgs e)
        {
            // No file name: the user picks one, as with File > Open.
            if (e.Tag == null)
                this.pLoadFile();
            else
                this.pLoadFile((string)e.Tag);
        }

        private void pComunicator_GettingParent(object sender, ToDo.Plugin.TagEventArgs e)
        {
            // The Tag carries an item in and its parent item out, or null for a top-level item.
            ToDoItem tdi = (ToDoItem)e.Tag;
            if (tdi.Node.Parent != null)
            {
                e.Tag = tdi.Node.Parent.Tag;
            }
            else
            {
                e.Tag = null;
            }
        }

        private void pComunicator_GettingChildren(object sender, ToDo.Plugin.TagEventArgs e)
        {
            // The Tag carries an item in and an array of its direct children out, or null when it
            // has none.
            ToDoItem tdi = (ToDoItem)e.Tag;
            e.Tag = null;
            if (tdi.Node.Nodes.Count > 0)
            {
                IToDoItem[] x = new IToDoItem[tdi.Node.Nodes.Count];
                for (int i = 0; i < tdi.Node.Nodes.Count; i++)
                    x[i] = (IToDoItem)tdi.Node.Nodes[i].Tag;
                e.Tag = x;
            }
        }

        private void pComunicator_GettingItem(object sender, ToDo.Plugin.TagEventArgs e)
        {
            // The Tag carries a Guid in and the matching item out, or null when none matches.
            e.Tag = pFindItem((Guid)e.Tag, this.treeToDo.Nodes);
        }

        private void pComunicator_AddingItem(object sender, ToDo.Plugin.TagEventArgs e)
        {
            TreeNodeCollection tmpNodeColl = null;
            // A null or empty Guid adds the item at the root; otherwise it is added under the node
            // with that Guid. When no node has that Guid, the Tag is left null and nothing is
            // added.
            if ((e.Tag == null) || (((Guid)e.Tag) == Guid.Empty))
            {
                tmpNodeColl = this.treeToDo.Nodes;
            }
            else
            {
                Guid tmpGuid = (Guid)e.Tag;
                e.Tag = null;
                foreach (TreeNode n in this.treeToDo.Nodes)
                {
                    TreeNode tmpNode = this.pFindNode(n, tmpGuid);
                    if (tmpNode != null)
                    {
                        tmpNodeColl = tmpNode.Nodes;
                        break;
                    }
                }
                if (tmpNodeColl == null) return;
            }
            // The new item gets a data row and an ID but is not opened for editing. It is placed
            // after the selected node's index, clamped to the end of the target list, and the Tag
            // returns it.
            e.Tag = this.AddNode("Plugin node", tmpNodeColl, true, false).Tag;
        }

        private void pComunicator_RemovingItem(object sender, ToDo.Plugin.TagEventArgs e)
        {
            TreeNode tmpNd = null;
            // The Tag carries a Guid in and whether an item was removed out. Only a node without
            // children is removed, so for a parent the result stays false.
            if ((e.Tag == null) || (((Guid)e.Tag) == Guid.Empty))
            {
                e.Tag = false;
                return;
            }
            Guid tmpGuid = (Guid)e.Tag;
            e.Tag = false;
            foreach (TreeNode n in this.treeToDo.Nodes)
            {
                tmpNd = this.pFindNode(n, tmpGuid);
                if (tmpNd != null)
                {
                    if (tmpNd.Nodes.Count == 0)
                    {
                        tmpNd.Remove();
                        // When the tree becomes empty, plugins are told that nothing is selected.
                        if (this.treeToDo.Nodes.Count == 0)
                            this.pComunicator.OnSelectedItemChanged(null);
                        e.Tag = true;
                    }
                    break;
                }
            }
        }

        protected void SetFontNode(TreeNodeCollection parNodes, Font parFont, Font parFontChk)
        {
            // Gives every node in the whole tree one of two shared fonts: the struck-through font
            // for done nodes, the plain one otherwise.
            foreach (TreeNode n in parNodes)
            {
                if (n.Checked)
                {
                    n.NodeFont = parFontChk;
                }
                else
                {
                    n.NodeFont = parFont;
                }
                this.SetFontNode(n.Nodes, parFont, parFontChk);
            }
        }

        private void MnuFontClick(object sender, EventArgs e)
        {
            // Mono's dialog keeps a choice changed before Cancel, so it gets back a copy of the font it had.
            Font fntOld = (Font)this.fontdiag.Font.Clone();
            if (this.fontdiag.ShowDialog() == DialogResult.OK)
            {
                // The strikeout variant is built from the chosen font so that done items keep its
                // face and size. The tree gets a copy, which the dialog does not dispose.
                Font fnt = (Font)this.fontdiag.Font.Clone();
                SetFontNode(this.treeToDo.Nodes, fnt,
                    new Font(fnt.Name, fnt.Size, fnt.Style | FontStyle.Strikeout));
                this.treeToDo.Font = fnt;
                this.lstSearch.Font = fnt;
            }
            else
            {
                // On Cancel, the dialog gets back the font it had before.
                this.fontdiag.Font = fntOld;
            }
        }

        private void FrmMainVisibleChanged(object sender, EventArgs e)
        {
            // The first time a window meant to start hidden becomes visible, it clears the flag
            // and hides itself again; the tray icon is hidden and then shown, with pending
            // messages processed in between.
            if (this.Hidden && this.Visible)
            {
                this.Hidden = false;
                this.Visible = false; // quick hide
                this.Ni.Visible = false;
                System.Windows.Forms.Application.DoEvents();
                this.Ni.Visible = true;
            }
        }

        private void MnuTrayIconClick(object sender, EventArgs e)
        {
            frmTrayIcon tfrm = new frmTrayIcon(this);
            tfrm.ShowDialog();
        }

        private void MnuHelpContentsClick(object sender, EventArgs e)
        {
            try
            {
                // Opens help.chm from the executable's folder with its associated program; a
                // missing file or a failed start is ignored.
                Process.Start(System.Windows.Forms.Application.StartupPath + @"\" + "help.chm");
            }
            catch
            {
            }
        }
        #endregion Events to Plugins

    }
}

using System.Windows.Forms;  

namespace ToDo.Plugin
{
    #region " Enums "

    /// <summary>
    /// This enumaration provides you a way how to assign menuitems to some position in the main ToDoList.
    /// </summary>
    public enum MenuType
    {
        /// <summary>
        /// Undefined is the value a MenuItem holds when built with the default constructor, so a
        /// host reading Where should expect it alongside the real positions.
        /// </summary>
        Undefined, ImportMenu, ExportMenu, EditMenu, ViewMenu, ContextMenu
    }
    #endregion

    #region " Public Classes "

    /// <summary>
    /// This menu represents a wrapper to the System.WindowsForms.MenuItem.
    /// You are able to specify position of this item.
    /// </summary>
    public class MenuItem
    {
        private System.Windows.Forms.MenuItem pItem;
        private MenuType pWhere;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public MenuItem()
        {
            // The default constructor leaves both the wrapped menu item null and the position
            // Undefined; an add-on must set both before the item can be placed anywhere.
            this.mItem = null;
            this.Where = MenuType.Undefined;
        }

        /// <summary>
        /// This constructor let you set a menuitem and specify where to assign this menuitem.
        /// </summary>
        /// <param name="parItem">System.WindowsForms.MenuItem to be assigned.</param>
        /// <param name="parWhere">Position where to put this item.</param>
        public MenuItem(System.Windows.Forms.MenuItem parItem, MenuType parWhere)
        {
            // The wrapped menu item is stored as given, with no null check, so a null parItem
            // yields a wrapper with nothing to show.
            this.mItem = parItem;
            this.Where = parWhere;
        }

        /// <summary>
        /// System.WindowsForms.MenuItem that is associated witch this menuItem.
        /// </summary>
        public System.Windows.Forms.MenuItem mItem
        {
            get
            {
                return pItem;
            }
            set
            {
                pItem = value;
            }
        }

        /// <summary>
        /// Position where to put this item.
        /// </summary>
        public MenuType Where
        {
            get
            {
                return pWhere;
            }
            set
            {
                pWhere = value;
            }
        }
    }

    #endregion

}

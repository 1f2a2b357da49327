using System;
using System.Windows.Forms;
using System.Data;

namespace ToDo.Plugin
{
    #region " Public Interfaces "

    /// <summary>
    /// Common interface for commnication with the ToDoList main form
    /// </summary>
    public interface IComunicator
    {
        /// <summary>
        /// main object based on Winows.Forms.Form class
        /// </summary>
        Form ToDoForm { get; }

        /// <summary>
        /// object of IToDoItem based on selected row
        /// </summary>
        IToDoItem SelectedItem { get; }

        /// <summary>
        /// Thows when SelectedItem is changed
        /// </summary>
        event EventHandler SelectedItemChanged;
        
        /// <summary>
        /// Thows when SelectedItem is modified
        /// </summary>
        event EventHandler SelectedItemModified;

        /// <summary>
        /// Thows after file was saved
        /// </summary>
        event EventHandler AfterSave;

        /// <summary>
        /// Thows after file was loaded
        /// </summary>
        event EventHandler AfterLoad;

        /// <summary>
        /// Returns IToDoItem over the guid
        /// </summary>
        /// <param name="parId">The guid</param>
        /// <returns>Wrapper object IToDoItem</returns>
        IToDoItem GetItemByID(Guid parId);

        /// <summary>
        /// Returns IToDoItem parent of parItem
        /// </summary>
        /// <param name="parItem">The parItem</param>
        /// <returns>Parent of parItem</returns>
        IToDoItem GetItemParent(IToDoItem parItem);

        /// <summary>
        /// Returns array of IToDoItems, children of parItem
        /// </summary>
        /// <returns>Array of childrens of parItem</returns>
        IToDoItem[] GetItemChildren(IToDoItem parItem);

        /// <summary>
        /// Add new item into ToDoList
        /// </summary>
        /// <param name="parParent">The parent node</param>
        /// <returns>New IToDoItem with default attributes</returns>
        IToDoItem AddItem(IToDoItem parParent);

        /// <summary>
        /// Add new item into ToDoList
        /// </summary>
        /// <param name="parParentId">GUID of parent of IToDoItem</param>
        /// <returns>New IToDoItem with default attributes</returns>
        IToDoItem AddItem(Guid parParentId);

        /// <summary>
        /// Remove the item
        /// </summary>
        /// <param name="parId">GUID of IToDoItem</param>
        /// <returns>true when removed</returns>
        bool RemoveItem(Guid parId);

        /// <summary>
        /// Remove the item
        /// </summary>
        /// <param name="parItem">IToDoItem object wrapper is searched and deleted</param>
        /// <returns>true when removed</returns>
        bool RemoveItem(IToDoItem parItem);

        /// <summary>
        /// Returns the full path to the file
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// Returns all the ToDoList datarow
        /// </summary>
        DataTable ToDoItems { get; set; }

        /// <summary>
        /// Command NEW. Creates new data and loads them. Can be slected from the menu
        /// </summary>
        void SendNewCommand();

        /// <summary>
        /// Command SAVE. Saves current data to file. Can be slected from the menu
        /// </summary>
        void SendSaveCommand();

        /// <summary>
        /// Command LOAD. Loads file
        /// </summary>
        void SendLoadCommand();

        /// <summary>
        /// Command LOAD. Loads file and specifies it
        /// </summary>
        void SendLoadCommand(String parFileName);

    }
    #endregion






}

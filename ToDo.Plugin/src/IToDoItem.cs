using System;
using System.Drawing;

namespace ToDo.Plugin
{
    #region " Public Interfaces "

    /// <summary>
    /// An add-on reads and changes a task only through this view; each item is identified by its
    /// Guid, which has no setter here.
    /// </summary>
    public interface IToDoItem
    {
        /// <summary>
        /// Returns GUID of item
        /// </summary>
        Guid Guid { get; }

        /// <summary>
        /// Deadline of IToDo
        /// </summary>
        DateTime DueTo { set; get; }

        /// <summary>
        /// Returns priority of this IToDoItem.
        /// </summary>
        int Priority { get; set; }

        /// <summary>
        /// ToDoList node title.
        /// </summary>
        String Title { get; set;  }

        /// <summary>
        /// Extended text in simple (plain) from of this IToDoItem.
        /// </summary>
        String SimpleExtendedText { get; set; }

        /// <summary>
        /// Extended text in rich-text-format (RTF) of this IToDoItem.
        /// </summary>
        String ExtendedText { get; set; }

        /// <summary>
        /// Label if IToDoItem is done.
        /// </summary>
        bool Done { get; set; }
        
        /// <summary>
        /// Color is exposed only as a method with no setter, so this view gives an add-on no way to
        /// change it.
        /// </summary>
        System.Drawing.Color GetColor();

    }
    #endregion
}

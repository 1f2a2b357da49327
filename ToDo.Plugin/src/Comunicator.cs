/*
 * Passes requests and notifications between plugins and a host application through events.
 * Plugin-side calls (the item queries, AddItem, RemoveItem and the Send...Command methods) raise
 * events that the host handles. Host-side calls (the On... methods and LoadDataTable) record state
 * and then notify subscribers. Item queries go through pAsk and return whatever the host wrote
 * into the event's Tag, so with no handler attached they yield null, or false for removal.
 */
using System;
using System.Data;

namespace ToDo.Plugin
{
	public class Comunicator : IComunicator
	{
		public System.Windows.Forms.Form ToDoForm { get; set; }
		public bool OnTop;
		private DataTable pToDoItems;
		public IToDoItem SelectedItem { get; private set; }
		public string FileName { get; private set; }

		/// <summary>
		/// While false (the host rebuilding its tree), SelectedItemChanged and SelectedItemModified
		/// are not raised; SelectedItem is still recorded.
		/// </summary>
		public bool Enabled = true;
		
		public event EventHandler GettingToDoItems;
		public event EventHandler SelectedItemChanged;
		public event EventHandler SelectedItemModified;
		public event EventHandler LoadDT;
		public event EventHandler AfterSave;
		public event EventHandler AfterLoad;
		public event EventHandler NewCommand;
		public event EventHandler SaveCommand;
		public event TagEventHandler LoadCommand;

		// The host answers each of these by writing the result into the event's Tag.
		public event TagEventHandler GettingItem;
		public event TagEventHandler GettingParent;
		public event TagEventHandler GettingChildren;
		public event TagEventHandler AddingItem;
		public event TagEventHandler RemovingItem;
		
		public Comunicator()
		{
			pToDoItems = null;
			SelectedItem = null;
			FileName = "";
			OnTop = false;
		}
		
		public DataTable ToDoItems
		{ 
			get 
			{
				// Raised before the read so a handler can refresh pToDoItems through the setter or
				// LoadDataTable; with no handler the stored table, possibly null, is returned.
				if (GettingToDoItems != null)
					GettingToDoItems(this, EventArgs.Empty);

				return pToDoItems;
			}
			set { pToDoItems = value;}
		}
		

		public void OnSelectedItemChanged(IToDoItem parItem)
		{
			SelectedItem = parItem;
			if (Enabled && SelectedItemChanged != null)
				SelectedItemChanged(this, EventArgs.Empty);
		}

		public void OnSelectedItemModified()
		{
			if (Enabled && SelectedItemModified != null)
				SelectedItemModified(this, EventArgs.Empty);
		}


		public void LoadDataTable(DataTable parTable)
		{
			pToDoItems = parTable;
			// Unlike the other events, the table itself is the sender and the event args are null,
			// so handlers must cast sender to get it.
			if (LoadDT != null)
				LoadDT(parTable, null);
		}

		public void OnAfterLoad(string parFileName)
		{
			// FileName is stored before raising so AfterLoad handlers read the new name;
			// OnAfterSave keeps the same order.
			FileName = parFileName;
			if (AfterLoad != null)
				AfterLoad(this, EventArgs.Empty);
		}

		public void OnAfterSave(string parFileName)
		{
			FileName = parFileName;
			if (AfterSave != null)
				AfterSave(this, EventArgs.Empty);
		}

		/// <summary>
		/// Raises parEvent with parTag and returns the Tag the host wrote back; null with no host.
		/// </summary>
		private object pAsk(TagEventHandler parEvent, object parTag)
		{
			if (parEvent == null)
				return null;
			TagEventArgs e = new TagEventArgs(parTag);
			parEvent(this, e);
			return e.Tag;
		}

		public IToDoItem GetItemByID(Guid parId)
		{
			return pAsk(GettingItem, parId) as IToDoItem;
		}

		public IToDoItem GetItemParent(IToDoItem parItem)
		{
			return pAsk(GettingParent, parItem) as IToDoItem;
		}

		public IToDoItem[] GetItemChildren(IToDoItem parItem)
		{
			// The as-cast gives null when the handler writes nothing or anything other than an
			// IToDoItem array.
			return pAsk(GettingChildren, parItem) as IToDoItem[];
		}

		public IToDoItem AddItem(IToDoItem parParent)
		{
			// The parent's Guid is sent rather than the item, matching the Guid overload; a null
			// parent sends a null tag.
			return pAsk(AddingItem, parParent == null ? (object)null : parParent.Guid) as IToDoItem;
		}

		public IToDoItem AddItem(Guid parParentId)
		{
			return pAsk(AddingItem, parParentId) as IToDoItem;
		}

		public bool RemoveItem(Guid parId)
		{
			// Only a boxed true in the Tag gives true; null, false or any other value gives false.
			return true.Equals(pAsk(RemovingItem, parId));
		}

		public bool RemoveItem(IToDoItem parItem)
		{
			return true.Equals(pAsk(RemovingItem, parItem == null ? (object)null : parItem.Guid));
		}

		public void SendNewCommand()
		{
			if (NewCommand != null)
				NewCommand(this, EventArgs.Empty);
		}

		public void SendSaveCommand()
		{
			if (SaveCommand != null)
				SaveCommand(this, EventArgs.Empty);
		}

		public void SendLoadCommand()
		{
			SendLoadCommand(null);
		}

		/// <summary>
		/// A null file name lets the host ask for the file.
		/// </summary>
		public void SendLoadCommand(String parFileName)
		{
			if (LoadCommand != null)
				LoadCommand(this, new TagEventArgs(parFileName));
		}

	}
}

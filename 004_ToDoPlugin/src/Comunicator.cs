using System;
using System.Data;

namespace ToDo.Plugin
{
	public class Comunicator
	{
		public System.Windows.Forms.Form ToDoForm;
		public bool OnTop;
		private DataTable pToDoItems;
		public IToDoItem SelectedItem;
		
		public event EventHandler GettingToDoItems;
		public event EventHandler SelectedItemChanged;
		public event EventHandler SelectedItemModified;
		public event EventHandler LoadDT;
		
		public Comunicator()
		{
			pToDoItems = null;
			SelectedItem = null;
			OnTop = false;
		}
		
		public DataTable ToDoItems
		{ 
			get 
			{
				if (GettingToDoItems != null)
					GettingToDoItems(this, EventArgs.Empty);

				return pToDoItems;
			}
			set { pToDoItems = value;}
		}
		

		public void OnSelectedItemChanged(IToDoItem parItem)
		{
			// Stored before raising so handlers can read the new SelectedItem.
			SelectedItem = parItem;
			if (SelectedItemChanged != null)
				SelectedItemChanged(this, EventArgs.Empty);
		}

		public void OnSelectedItemModified()
		{
			if (SelectedItemModified != null)
				SelectedItemModified(this, EventArgs.Empty);
		}


		public void LoadDataTable(DataTable parTable)
		{
			pToDoItems = parTable;
			if (LoadDT != null)
				LoadDT(parTable, null);
		}

	}
}

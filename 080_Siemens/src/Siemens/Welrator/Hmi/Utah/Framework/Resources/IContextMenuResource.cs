using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;


namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// A context menu: its items, which one is the default, and showing it.
	/// </summary>
	public interface IContextMenuResource : IResource
	{
		ArrayList ListOfItems { get; }
		IMenuItemResource DefaultItem { get; set; }
		Type CreatedForType { get; }
		void AddItem(IMenuItemResource itemToAdd);
		void AddItem(IMenuItemResource itemToAdd, int position);
		void AddItems(ArrayList menuItems);
		void RemoveItem(IMenuItemResource itemToRemove);
		void RemoveAll();
		/// <summary>Removes the links of all entries from the menu.</summary>
		void ClearLinks();
		void BeginGroup(int position, bool state);
		void BeginGroup(string internalName, bool state);
		void Show(Control c, Point p);
		void Show(Point p);
		void ReleaseForced();
		event EventHandler PopupContextMenu;
		event EventHandler PoppingUpContextMenu;
	}
}

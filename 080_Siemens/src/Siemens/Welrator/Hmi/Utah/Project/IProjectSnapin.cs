using System;
using System.Collections;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;

namespace Siemens.Welrator.Hmi.Utah.Project
{
	/// <summary>
	/// The snap-in of the project tree: it creates, deletes and shows the properties of the project's
	/// items and gives the context menu of an item.
	/// </summary>
	public interface IProjectSnapin
	{
		/// <summary>Whether the child folder is shown under its parent in the tree.</summary>
		bool CheckIfChildVisible(IHmiFolder parentFolder, IHmiFolder childFolder);

		IContextMenuResource GetContextMenu();

		/// <summary>The context menu, its entries enabled and shown as they apply to the object.</summary>
		IContextMenuResource RefreshContextMenu(IHmiObject hmiObject, IContextMenuResource contextMenu);

		/// <summary>Disables the entries of the context menu that the object's lock state does not allow.</summary>
		void CheckLockStateContextMenu(IHmiObject hmiObject);

		bool CreateNewItem(Type hmiType, HmiObjectHandle parent);

		bool CreateNewItem(Type hmiType, HmiObjectHandle parent, IDictionary initData);

		void DeleteItem(IHmiObject hmiObject);

		void PropertiesOfItems(IHmiObject hmiObject);
	}
}

using System;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;


namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// Creates, finds and releases the frame's resources (menus, tool bars, views) and the
	/// context menus of snap-ins.
	/// </summary>
	public interface IResourceManager : ILoadable
	{
		IContext Context { get; }
		IContext ProjectContext { get; }
		Form MainFrame { get; }
		IResource CreateResource(IContext commandContext, object caller);
		IResource GetCommandResource(string commandID);
		IResource GetResource(IResource resSet, string resourceName);
		/// <summary>The resource of the name of the snap-in type (its destination); null where there is none.</summary>
		IResource GetResource(string resourceName, Type destinationID);
		IResource GetResourceSet(Type destinationID);
		Type GetResourceType(string resourceName, Type destinationID);
		IContextMenuResource CreateContextMenuForInstance(Type snapInType);
		/// <summary>Fills the context menu with the entries of the snap-in's instances.</summary>
		void CreateContextMenuForInstance(Type snapInType, IContextMenuResource contextMenu);
		IContextMenuResource CreateContextMenuForType(Type snapInType);
		IContextMenuResource CreateEmptyContextMenu();
		bool IsGlobalCommand(string intName);
		void ReleaseAllResources();
		void ReleaseResource(string iD);
		bool RemoveFromResourcesDictionary(string key, string name);
		void RemoveResource(string resourceName, Type destinationID);
		void SaveLayout(string fileName);
		/// <summary>Creates the resource of the name from the description file (a frame, menu, tool bar or dialog).</summary>
		IResource CreateResource(string resourceName, ResourceType resourceType, string descriptionFile, Type destinationID);
		void ReleaseResource(string resourceName, Type destinationID);
		/// <summary>The menu entries of the commands (by command id) for a context menu.</summary>
		System.Collections.Generic.Dictionary<string, IMenuItemResource> GetContextMenuItems(System.Collections.Generic.List<string> list);
		/// <summary>Creates a menu entry (or, with the last form, a tool bar entry) of a command.</summary>
		IResource CreateResource(string text, string internalName, string parentInternalName, string commandID, System.Drawing.Icon icon,
			ResourceType resourceType, Type destinationID, bool submenu, bool beginGroup, IContext context);
	}
}

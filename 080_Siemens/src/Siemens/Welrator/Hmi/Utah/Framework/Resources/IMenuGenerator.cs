using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// Builds single menu items and empty context menus at run time.
	/// </summary>
	public interface IMenuGenerator
	{
		IContextMenuResource CreateEmptyContextMenu();
		IResource Generate(string text, string internalName, string parentInternalName, string commandID, Icon icon, bool submenu, bool beginGroup, IContext context);
	}
}

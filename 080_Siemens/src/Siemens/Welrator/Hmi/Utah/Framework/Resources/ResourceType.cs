/*
 * Numbers the kinds of frame resources from zero in declaration order.
 */
namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// The kinds of frame resources.
	/// </summary>
	public enum ResourceType
	{
		UndefinedResource = 0,
		Bar,
		Button,
		ButtonEditor,
		ContextMenu,
		/// <summary>
		/// Alias of ContextMenu with the same value (4); Dialog follows as 5.
		/// </summary>
		CONTEXT_MENU = ContextMenu,
		Dialog,
		DockableFrame,
		Docking,
		Edit,
		EmbeddedResource,
		Frame,
		GUI,
		MainMenu,
		Menu,
		MenuItem,
		MenuSeparator,
		ProgressDialog,
		ResourceSet,
		StandardForm,
		ToolBar,
		ToolBarItem,
		View,
		editorbutton,
		toolbarbutton
	}
}

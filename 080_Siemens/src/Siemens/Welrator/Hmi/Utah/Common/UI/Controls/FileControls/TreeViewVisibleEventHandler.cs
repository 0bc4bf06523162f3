/*
 * Declares the handler type for a tree view visibility change event.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.FileControls
{
	public delegate void TreeViewVisibleEventHandler(object sender, TreeViewVisibleEventArgs e);
}

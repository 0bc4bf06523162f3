/*
 * Declares the handler type for a file tool bar button click event.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.FileControls
{
	public delegate void FileToolBarButtonClickedEventHandler(object sender, FileToolBarButtonClickedEventArgs e);
}

/*
 * Declares the handler signature for events reporting a changed file selection.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.FileControls
{
	public delegate void FileSelectionChangedHandler(object sender, FileSelectionChangedEventArgs e);
}

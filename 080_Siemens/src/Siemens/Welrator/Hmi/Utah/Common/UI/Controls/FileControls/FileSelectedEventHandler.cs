/*
 * Declares the handler signature for events that report a selected file.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.FileControls
{
	public delegate void FileSelectedEventHandler(object sender, FileSelectedEventArgs e);
}

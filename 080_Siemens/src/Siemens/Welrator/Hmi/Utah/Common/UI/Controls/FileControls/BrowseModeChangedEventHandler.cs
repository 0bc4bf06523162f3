/*
 * Declares the handler signature for events reporting a change of browse mode.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.FileControls
{
	public delegate void BrowseModeChangedEventHandler(object sender, BrowseModeChangedEventArgs e);
}

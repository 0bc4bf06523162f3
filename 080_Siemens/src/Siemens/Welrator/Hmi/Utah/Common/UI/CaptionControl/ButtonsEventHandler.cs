/*
 * Declares the delegate type for handlers that get a sender and ButtonEventArgs.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.CaptionControl
{
	public delegate void ButtonsEventHandler(object sender, ButtonEventArgs e);
}

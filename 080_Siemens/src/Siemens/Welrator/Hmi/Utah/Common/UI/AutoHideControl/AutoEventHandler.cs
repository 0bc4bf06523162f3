/*
 * Declares the delegate type for handlers that get a sender and AutoEventArgs.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.AutoHideControl
{
	public delegate void AutoEventHandler(object sender, AutoEventArgs e);
}

/*
 * Signature for handlers told when a frame's user visibility changes.
 */
namespace Siemens.Welrator.Hmi.Utah.Framework
{
	public delegate void UserVisibleChangedEventHandler(object sender, UserVisibleChangedEventArgs e);
}

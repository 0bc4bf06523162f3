/*
 * Declares the handler signature for the event raised when an exchange has built an item's
 * temporary object.
 */
namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    public delegate void TemporaryObjectCreatedEventHandler(object sender, TemporaryObjectCreatedEventArgs e);
}

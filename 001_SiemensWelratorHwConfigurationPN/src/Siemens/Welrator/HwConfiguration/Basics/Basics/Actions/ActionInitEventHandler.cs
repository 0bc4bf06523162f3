/*
 * The handler signature for ActionInitEventArgs, with its sender.
 */
namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    public delegate void ActionInitEventHandler(object sender, ActionInitEventArgs eventArgs);
}

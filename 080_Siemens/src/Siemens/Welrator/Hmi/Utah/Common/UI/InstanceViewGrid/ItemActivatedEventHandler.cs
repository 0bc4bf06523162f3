/*
 * Declares the handler delegate that takes ItemActivatedEventArgs.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.InstanceViewGrid
{
    public delegate void ItemActivatedEventHandler(object sender, ItemActivatedEventArgs e);
}

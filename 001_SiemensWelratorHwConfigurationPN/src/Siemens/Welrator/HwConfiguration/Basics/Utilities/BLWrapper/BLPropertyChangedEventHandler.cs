/*
 * Handlers for BL property changes, raised by BLProperty.RaiseChanged after writes.
 */
namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper
{
    /// <summary>
    /// The sender is the property itself; e holds both values.
    /// </summary>
    public delegate void BLPropertyChangedEventHandler<T>(IBLProperty<T> sender, BLPropertyChangedEventArgs<T> e);
}

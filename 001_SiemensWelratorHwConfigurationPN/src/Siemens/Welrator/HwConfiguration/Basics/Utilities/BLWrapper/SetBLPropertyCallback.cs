/*
 * Declares the callback that writes a value to a BL property.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper
{
    /// <summary>
    /// The returned access code reports how the write went.
    /// </summary>
    public delegate AttributeAccessCode SetBLPropertyCallback<T>(T propertyValue);
}

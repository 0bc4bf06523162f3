/*
 * Delegate a BL property reads its value through, given an attribute access code.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper
{
    public delegate T GetBLPropertyCallback<T>(AttributeAccessCode ac);
}

/*
 * Sealed concrete provider with only a private constructor; it adds no behavior to the base.
 */
namespace Siemens.Welrator.Safety.Tia.AccessControl
{
    internal sealed class FailsafeAccessControlProviderBL : FailsafeAccessControlProviderBase
    {
        private FailsafeAccessControlProviderBL()
        {
        }
    }
}

/*
 * Exception type that the quick-compare business logic catches and turns into a localized online
 * error.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.QuickCompareFingerprintDataProvider
{
    internal class FailsafeGetFccFromOnlineException : FailsafeException
    {
        public FailsafeGetFccFromOnlineException() { }
    }
}

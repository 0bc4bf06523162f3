/*
 * Supplies the license identifiers and edition name for the Advanced edition to the shared license
 * base, handing it the injected invoker; the wildcard identifier is the current one.
 */
using Siemens.Automation.Basics.Licensing;

namespace Siemens.Welrator.Safety.Common.Licensing
{
    internal class AdvancedLicense : LicenseBase
    {
        public AdvancedLicense(IALMInvoker almInvoker) : base(almInvoker)
        {
        }

        protected override string LicenseIdSingle => "A1DVAT";

        protected override string LicenseIdWildcard => "A1DVA?";

        protected override string CurrentLicenseId => LicenseIdWildcard;

        protected override string LicenseEdition => "Advanced";
    }
}

/*
 * Contract wrapping license grants: flags for errors, stopping and licensing state, a grant that
 * returns an integer result code, and feedback display.
 */
using Siemens.Automation.Basics.Licensing;

namespace Siemens.Welrator.Safety.Common.Licensing
{
    public interface IALMInvoker
    {
        bool AlmHasError { get; }
        
        bool HasApplicationToStop { get; }
        
        bool IsLicensed { get; }
        
        int GrantLicense(string productId, string versionNumber, LicenseGrantModes grantModes);

        void ShowMissingLicenseFeedback(string missingLicenseName);

        void ShowLicenseFeedback(string licenseName, int resultCode);
    }
}

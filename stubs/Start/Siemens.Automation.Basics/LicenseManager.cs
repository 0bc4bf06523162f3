// Stands in for the host framework's licence manager (the DLC Siemens.Automation.Basics.LicenseManager), the client of a
// licence server: it refuses every licence, whatever the product, key, version or mode asked for, and tells the refusal
// in the feedback service's default context. No key or setting makes it grant one.
using System.Globalization;
using Siemens.Automation.Basics.Licensing;
using Siemens.Automation.CommonServices;
using Start.Entries;

namespace Siemens.Automation.Basics
{
    [DlcServiceId("Siemens.Automation.Basics.LicenseManager")]
    public sealed class LicenseManager : ServiceDlc, ILicenseManager
    {
        /// <summary>What a grant returns: no licence was found (any value but 0 is a failed grant).</summary>
        public const int NoLicense = 1;

        public int GrantLicense(CultureInfo culture, string licenseKey, string licenseVersion, string productName, string productVersion, string editionName,
            string featureName, LicenseGrantModes grantModes, out byte licenseResult)
        {
            licenseResult = NoLicense;
            return NoLicense;
        }

        public int GrantLicense(CultureInfo culture, int windowHandle, string productId, string productVersion, string editionName, string featureName,
            string licenseKey, string licenseVersion, LicenseGrantModes grantModes, out byte licenseResult, out LicenseKeyDescription licenseKeyDescription)
        {
            licenseKeyDescription = null;
            return GrantLicense(culture, licenseKey, licenseVersion, productId, productVersion, editionName, featureName, grantModes, out licenseResult);
        }

        public void ShowLicenseFeedback(string editionName, int grantResult) => Tell("LicenseNotGranted", editionName, grantResult);

        public void ShowMissingLicenseFeedback(string editionName) => Tell("LicenseMissing", editionName);

        void Tell(string messageId, params object[] parameters)
        {
            var feedback = (IFeedbackService)WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.FeedbackService");
            feedback.DefaultContext.Log("Siemens.Automation.Basics.LicenseManager", messageId, DisplayStrategy.Default, new MessageCellParameters(null, string.Empty, false, parameters));
        }
    }
}

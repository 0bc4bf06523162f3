// Stand-in for the host framework: Siemens.Automation.Basics.Licensing interface ILicenseManager, as the PLC languages name it:
// grants the licence of a product (0: granted) and tells the user about a refused or missing one. No licence manager is
// loaded here, so the parts' licence checks refuse.
using System.Globalization;

namespace Siemens.Automation.Basics.Licensing
{
    public interface ILicenseManager
    {
        int GrantLicense(CultureInfo culture, string licenseKey, string licenseVersion, string productName, string productVersion, string editionName, string featureName, LicenseGrantModes grantModes, out byte licenseResult);

        /// <summary>The grant as the safety licences (049) ask for it: with a window handle and the description of the key met.</summary>
        int GrantLicense(CultureInfo culture, int windowHandle, string productId, string productVersion, string editionName, string featureName, string licenseKey, string licenseVersion, LicenseGrantModes grantModes, out byte licenseResult, out LicenseKeyDescription licenseKeyDescription);

        void ShowLicenseFeedback(string editionName, int grantResult);

        void ShowMissingLicenseFeedback(string editionName);
    }
}

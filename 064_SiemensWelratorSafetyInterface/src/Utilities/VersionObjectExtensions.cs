using Siemens.Automation.CommonServices.Library;

namespace Siemens.Welrator.Safety.Interface.Utilities
{
    /// <summary>
    /// A library version as the safety parts show versions: "V" and its number (e.g. "V1.0.2"), as the safety system
    /// versions are written ("V2.1"; CommonUtilities.ToVersion reads both back).
    /// </summary>
    internal static class VersionObjectExtensions
    {
        public static string ToSafetyVersionString(this IVersionObject version)
        {
            LibraryVersion number = version.GetVersionNumber();
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "V{0}.{1}.{2}", number.Major, number.Minor, number.Subminor);
        }
    }
}

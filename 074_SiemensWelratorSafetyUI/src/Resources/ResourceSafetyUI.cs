using System.Globalization;
using System.Resources;

namespace Siemens.Welrator.Safety.UI.Resources
{
    /// <summary>
    /// The texts of the safety editor's conversion banner (SafetyBannerFactory). The banner looks them up by these
    /// names against the resources of <see cref="Global"/>, so this class reads them from there too.
    /// </summary>
    internal static class ResourceSafetyUI
    {
        internal static ResourceManager ResourceManager => Global.ResourceManager;

        internal static CultureInfo Culture { get; set; }

        internal static string FConvertLogLinkText => ResourceManager.GetString(nameof(FConvertLogLinkText), Culture);

        internal static string FConvertBannerTipInfo => ResourceManager.GetString(nameof(FConvertBannerTipInfo), Culture);

        internal static string FConvertBannerMissingLog => ResourceManager.GetString(nameof(FConvertBannerMissingLog), Culture);
    }
}

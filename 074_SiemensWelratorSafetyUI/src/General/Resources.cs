using System.Globalization;
using System.Resources;
using Siemens.Welrator.Safety.UI.Controls;

namespace Siemens.Welrator.Safety.UI.General
{
    /// <summary>
    /// The texts of the general leaf's group boxes (safety printout, serial number identification).
    /// The group boxes look their texts up by these names against the resources of
    /// <see cref="FailsafeGeneralLeaf"/>, so this class reads them from there too.
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager s_ResourceManager;

        internal static ResourceManager ResourceManager =>
            s_ResourceManager ?? (s_ResourceManager = new ResourceManager(typeof(FailsafeGeneralLeaf)));

        internal static CultureInfo Culture { get; set; }

        internal static string TextButtonGenerateSafetyPrintout => ResourceManager.GetString(nameof(TextButtonGenerateSafetyPrintout), Culture);

        internal static string HeadingGroupboxGenerateSafetyPrintout => ResourceManager.GetString(nameof(HeadingGroupboxGenerateSafetyPrintout), Culture);

        internal static string DescriptionGenerateSafetyPrintout => ResourceManager.GetString(nameof(DescriptionGenerateSafetyPrintout), Culture);

        internal static string HeadingLabelSerialNumberIdentificationDescription => ResourceManager.GetString(nameof(HeadingLabelSerialNumberIdentificationDescription), Culture);

        internal static string HeadingLabelSerialNumberIdentification => ResourceManager.GetString(nameof(HeadingLabelSerialNumberIdentification), Culture);

        internal static string HeadingHeaderLabelSerialNumberIdentification => ResourceManager.GetString(nameof(HeadingHeaderLabelSerialNumberIdentification), Culture);

        internal static string ToolTipSerialNumberIdentificationBox => ResourceManager.GetString(nameof(ToolTipSerialNumberIdentificationBox), Culture);
    }
}

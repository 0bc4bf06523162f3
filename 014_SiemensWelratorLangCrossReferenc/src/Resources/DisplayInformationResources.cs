/*
 * Supplies the localized texts the cross-reference shows for the PLC languages. One
 * ResourceManager, built on first use, reads the embedded resource named after this class; each
 * property looks up its own name in Culture, or in the current UI culture while Culture is null.
 */
using System.Globalization;
using System.Resources;

namespace Siemens.Welrator.Lang.CrossReference.Resources
{
    /// <summary>The texts the cross-reference shows for the PLC languages' objects and references.</summary>
    internal class DisplayInformationResources
    {
        private static ResourceManager s_ResourceManager;

        internal static ResourceManager ResourceManager =>
            s_ResourceManager ?? (s_ResourceManager = new ResourceManager("Siemens.Welrator.Lang.CrossReference.Resources.DisplayInformationResources", typeof(DisplayInformationResources).Assembly));

        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Rename a property only together with its resource key, since nameof supplies the key.
        /// </summary>
        internal static string TypeInstanceReference => ResourceManager.GetString(nameof(TypeInstanceReference), Culture);

        internal static string TypeNameLabel => ResourceManager.GetString(nameof(TypeNameLabel), Culture);

        internal static string UnexpectedResultRecreateDatabase => ResourceManager.GetString(nameof(UnexpectedResultRecreateDatabase), Culture);
    }
}

using System.Globalization;
using System.Resources;

namespace Siemens.Welrator.Lang.CrossReference.Resources
{
    /// <summary>The cross-reference's pictures (tag, label and interface element icons), read by name.</summary>
    internal class Resources
    {
        private static ResourceManager s_ResourceManager;

        internal static ResourceManager ResourceManager =>
            s_ResourceManager ?? (s_ResourceManager = new ResourceManager("Siemens.Welrator.Lang.CrossReference.Resources.Resources", typeof(Resources).Assembly));

        internal static CultureInfo Culture { get; set; }
    }
}

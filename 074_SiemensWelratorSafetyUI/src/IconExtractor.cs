using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Common;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// Looks up images only in the icon resources of the shared basics assembly; a name not present
    /// there is not resolved here.
    /// </summary>
    internal static class IconExtractor
    {
        /// <summary>
        /// Returns the PE image with the resource key
        /// (e.g. Business_Runtimegroup) as an ImageResource
        /// </summary>
        internal static ImageResource GetPeIcon(string name)
        {
            return GetPeIconWithSize(name);
        }
        private static ImageResource GetPeIconWithSize(string name)
        {
            return new ImageResource("Siemens.Automation.Basics.dll", "Siemens.Automation.Basics.Icons", name);
        }
    }
}

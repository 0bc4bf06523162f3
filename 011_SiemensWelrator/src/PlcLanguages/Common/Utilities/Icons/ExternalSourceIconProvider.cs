using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.Common.Utilities.Icons
{
    /// <summary>
    /// The provider of the icon of an external source, which the external source's business logic keeps (its
    /// IconProvider) and asks for the icon of the source's subtype.
    /// </summary>
    public class ExternalSourceIconProvider
    {
        /// <summary>
        /// The icon of an external source of the subtype: the image of that name in the provider's own resources (the
        /// way MasterCopyHandler keeps its icons in the resources of its class); its image is null where the resources
        /// hold none of that name.
        /// </summary>
        public ImageResource GetIcon(string subtype)
        {
            // Guess: the resources name each icon by the subtype it stands for.
            return new ImageResource(GetType().Assembly, GetType().FullName, subtype);
        }
    }
}

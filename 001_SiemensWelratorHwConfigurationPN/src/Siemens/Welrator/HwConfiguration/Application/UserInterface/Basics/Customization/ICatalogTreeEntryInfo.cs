using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.Customization
{
    /// <summary>
    /// An entry of the hardware catalog tree as a catalog filter sees it: its type and its visibility
    /// flags.
    /// </summary>
    public interface ICatalogTreeEntryInfo
    {
        IConfigObjectTypeInfo ConfigObjectType { get; }

        uint Visibility { get; }

        bool GetTypeAttributeAsString(string name, out string value);
    }
}

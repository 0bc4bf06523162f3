using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.FHwcn.Utilities
{
    /// <summary>The attributes of device items, for the failsafe parts.</summary>
    public interface IFAttributeUtilities
    {
        bool TryGetAttribute<T>(IConfigBase deviceItem, string attributeName, out T value);

        /// <summary>The attribute's value, the default where the device item has none.</summary>
        bool TryGetAttribute<T>(IConfigBase deviceItem, string attributeName, out T value, T defaultValue);

        T GetAttribute<T>(IConfigBase deviceItem, string attributeName);

        T GetAttribute<T>(IConfigBase deviceItem, string attributeName, T defaultValue);

        /// <summary>The position (slot) number of the device item.</summary>
        int GetPositionNumber(IConfigBase deviceItem);
    }
}

using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Im
{
    /// <summary>
    /// Tells the racks of a station apart: the central rack (rack 0, with the CPU) and the expansion racks.
    /// </summary>
    internal static class RackUtilities
    {
        /// <summary>
        /// Whether the rack is the central rack of its station: a rack device item with position number 0.
        /// </summary>
        internal static bool IsCentralRack(IConfigBase rack)
        {
            return rack != null && DeviceItemType.IsDeviceItem(rack) && DeviceItemType.IsRack(rack)
                && rack.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), -1) == 0;
        }
    }
}

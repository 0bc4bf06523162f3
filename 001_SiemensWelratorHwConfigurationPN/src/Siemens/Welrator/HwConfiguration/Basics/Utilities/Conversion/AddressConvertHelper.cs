using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Conversion;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Conversion
{
    /// <summary>The address side of a conversion: the address management of objects made during the conversion.</summary>
    public static class AddressConvertHelper
    {
        /// <summary>The request type the address converters handle: the address management structure of an object to update.</summary>
        public const string UpdateAddressManagementStructureRequest = "UpdateAddressManagementStructure";

        /// <summary>
        /// Asks the conversion to update the address management structure (address managers and registered items) of the
        /// IO device made during the conversion; false when there is no collector or the request is refused.
        /// </summary>
        public static bool UpdateAddressManagementStructure(IRequestCollector collector, ICoreObject ioDevice)
        {
            return collector != null && ioDevice != null && collector.AddRequest(UpdateAddressManagementStructureRequest, ioDevice);
        }
    }
}

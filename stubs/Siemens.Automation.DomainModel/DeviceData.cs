// Stands in for the host framework's Siemens.Automation.DomainModel class DeviceData, as the PLC languages name it.
namespace Siemens.Automation.DomainModel
{
    public class DeviceData
    {
        public const string FullName = "Siemens.Automation.DomainModel.DeviceData";

        /// <summary>The items of the device (the relation its base device item and hardware objects keep).</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DeviceItems = BaseDeviceItemData.DeviceItems;
    }
}

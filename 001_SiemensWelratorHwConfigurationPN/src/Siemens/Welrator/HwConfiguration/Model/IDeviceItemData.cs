namespace Siemens.Welrator.HwConfiguration.Model
{
    /// <summary>The attribute set of a device item: its type name that does not depend on the language.</summary>
    public interface IDeviceItemData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        string InvariantTypeName { get; }

        /// <summary>The kind of the device item, a bit mask (see the basics' DeviceItemType).</summary>
        long DeviceItemType { get; }

        /// <summary>The slot or subslot of the device item in its container.</summary>
        int PositionNumber { get; }

        /// <summary>The order number (article number) of the device item.</summary>
        string OrderNumber { get; }

        string FwVersion { get; }

        /// <summary>The features of the device item, a bit mask.</summary>
        long DeviceItemFeatures { get; }
    }
}

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>
    /// The kind of a device item, read from its "DeviceItemType" attribute: a bit mask, one bit a kind
    /// (bit 0 rack, 1 module, 2 submodule, 3 CPU, 4 FM, 5 CP, 6 PS, 7 IM, 8 address container, 9 master,
    /// 11 head module, 12 virtual slave, 13 interface submodule, 14 port, 16 IO connector (IO controller
    /// device), 18 virtual, 19 sub-submodule, 20 master-system carrier). A head module is 0x802 (2050), an
    /// IO connector 0x10000, an IO controller's carrier connector 0x110000.
    /// </summary>
    public class DeviceItemType : IDeviceItemType
    {
        /// <summary>The bits of an interface submodule (a PROFINET interface is one).</summary>
        public const long PnInterface = 1L << 13;

        private const string AttributeName = "DeviceItemType";

        private readonly long m_Value;

        public DeviceItemType(long value)
        {
            m_Value = value < 0 ? 0 : value;
        }

        public long AttributeValue => m_Value;

        /// <summary>Whether the object has a type at all (a value above 0).</summary>
        public bool TypeIsValid => m_Value > 0;

        public bool Rack => IsBitSet(0);

        public bool Module => IsBitSet(1);

        public bool DnnModule => IsBitSet(1);

        public bool Submodule => IsBitSet(2);

        public bool Cpu => IsBitSet(3);

        public bool FM => IsBitSet(4);

        /// <summary>A function module (FM), as NavigationUtilities.GetModulesOfRack names the kind.</summary>
        public bool FunctionModule => FM;

        public bool Cp => IsBitSet(5);

        public bool PS => IsBitSet(6);

        public bool IM => IsBitSet(7);

        public bool AddressContainer => IsBitSet(8);

        public bool Master => IsBitSet(9);

        public bool Headmodule => IsBitSet(11);

        public bool VirtualSlave => IsBitSet(12);

        public bool InterfaceSubmodule => IsBitSet(13);

        public bool Port => IsBitSet(14);

        public bool PortSubmodule => IsBitSet(14);

        public bool IOControllerDevice => IsBitSet(16);

        public bool Virtual => IsBitSet(18);

        public bool SubSubmodule => IsBitSet(19);

        public bool MasterSystemCarrier => IsBitSet(20);

        public long GetValue()
        {
            return m_Value;
        }

        public bool IsBitSet(int bitNumber)
        {
            long bit = 1L << bitNumber;
            return (m_Value & bit) == bit;
        }

        /// <summary>Whether the type shares a bit with the given one.</summary>
        public bool IsAnyTypeOf(DeviceItemType types)
        {
            return types != null && IsAnyTypeOf(types.m_Value);
        }

        public bool IsAnyTypeOf(long types)
        {
            return (m_Value & types) != 0;
        }

        /// <summary>Whether the type shares a bit with the given kinds (the attribute's values by name).</summary>
        public bool IsAnyTypeOf(Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.DeviceItemTypes types)
        {
            return IsAnyTypeOf((long)types);
        }

        public static explicit operator long(DeviceItemType deviceItemType)
        {
            return deviceItemType.m_Value;
        }

        public static DeviceItemType Get(IConfigBase configObject)
        {
            return Get(configObject, 0L);
        }

        /// <summary>The type of the object; <paramref name="defaultValue"/> when it has no such attribute.</summary>
        public static DeviceItemType Get(IConfigBase configObject, long defaultValue)
        {
            if (configObject == null)
            {
                return new DeviceItemType(defaultValue);
            }
            return new DeviceItemType(configObject.AttributeAccess.GetAnyAttribute(AttributeName, new AttributeAccessCode(), defaultValue));
        }

        public static DeviceItemType Get(ICoreObject coreObject)
        {
            return Get(coreObject, 0L);
        }

        public static DeviceItemType Get(ICoreObject coreObject, long defaultValue)
        {
            IDeviceItemData data = coreObject?.GetAttributeSet(typeof(IDeviceItemData), false) as IDeviceItemData;
            return new DeviceItemType(data == null ? defaultValue : data.DeviceItemType);
        }

        public static bool IsRack(IConfigBase o) => Get(o).Rack;
        public static bool IsRack(ICoreObject o) => Get(o).Rack;
        public static bool IsModule(IConfigBase o) => Get(o).Module;
        public static bool IsModule(ICoreObject o) => Get(o).Module;
        public static bool IsSubModule(IConfigBase o) => Get(o).Submodule;
        public static bool IsSubModule(ICoreObject o) => Get(o).Submodule;
        public static bool IsSubSubModule(IConfigBase o) => Get(o).SubSubmodule;
        public static bool IsSubSubModule(ICoreObject o) => Get(o).SubSubmodule;
        public static bool IsCpu(IConfigBase o) => Get(o).Cpu;
        public static bool IsCpu(ICoreObject o) => Get(o).Cpu;
        public static bool IsCp(IConfigBase o) => Get(o).Cp;
        public static bool IsCp(ICoreObject o) => Get(o).Cp;
        public static bool IsPs(IConfigBase o) => Get(o).PS;
        public static bool IsPs(ICoreObject o) => Get(o).PS;
        public static bool IsIm(IConfigBase o) => Get(o).IM;
        public static bool IsIm(ICoreObject o) => Get(o).IM;
        public static bool IsMaster(IConfigBase o) => Get(o).Master;
        public static bool IsMaster(ICoreObject o) => Get(o).Master;
        public static bool IsHeadmodule(IConfigBase o) => Get(o).Headmodule;
        public static bool IsHeadmodule(ICoreObject o) => Get(o).Headmodule;
        public static bool IsVirtualSlave(IConfigBase o) => Get(o).VirtualSlave;
        public static bool IsVirtualSlave(ICoreObject o) => Get(o).VirtualSlave;
        public static bool IsInterfaceSubmodule(IConfigBase o) => Get(o).InterfaceSubmodule;
        public static bool IsInterfaceSubmodule(ICoreObject o) => Get(o).InterfaceSubmodule;
        public static bool IsPort(IConfigBase o) => Get(o).Port;
        public static bool IsPort(ICoreObject o) => Get(o).Port;
        public static bool IsIOControllerConnector(IConfigBase o) => Get(o).IOControllerDevice;
        public static bool IsIOControllerConnector(ICoreObject o) => Get(o).IOControllerDevice;
        public static bool IsIOSystemConnector(IConfigBase o) => Get(o).IOControllerDevice;
        public static bool IsIOSystemConnector(ICoreObject o) => Get(o).IOControllerDevice;
        public static bool IsMastersystemCarrier(IConfigBase o) => Get(o).MasterSystemCarrier;
        public static bool IsMastersystemCarrier(ICoreObject o) => Get(o).MasterSystemCarrier;
        public static bool IsVirtual(IConfigBase o) => Get(o).Virtual;
        public static bool IsVirtual(ICoreObject o) => Get(o).Virtual;

        /// <summary>Whether the object is a device item at all (its type has any bit).</summary>
        public static bool IsDeviceItem(IConfigBase o) => Get(o).TypeIsValid;
        public static bool IsDeviceItem(ICoreObject o) => Get(o).TypeIsValid;

        /// <summary>Whether the object is a submodule (e.g. an interface) of a CP.</summary>
        public static bool IsCpSubModule(IConfigBase o) => o != null && IsCpSubModule(o.CoreObject);
        public static bool IsCpSubModule(ICoreObject o) => o != null && Get(o.GetLinkedObject(DeviceItemData.Container)).Cp;

        public static bool IsDevice(IConfigBase o) => o != null && IsDevice(o.CoreObject);
        public static bool IsDevice(ICoreObject o) => o != null && o.IsTypeOf(DeviceData.FullName);
        public static bool IsSubnet(IConfigBase o) => o != null && IsSubnet(o.CoreObject);
        public static bool IsSubnet(ICoreObject o) => o != null && o.IsTypeOf(SubnetData.FullName);
        public static bool IsNode(IConfigBase o) => o != null && IsNode(o.CoreObject);
        public static bool IsNode(ICoreObject o) => o != null && o.IsTypeOf(NodeData.FullName);
    }
}

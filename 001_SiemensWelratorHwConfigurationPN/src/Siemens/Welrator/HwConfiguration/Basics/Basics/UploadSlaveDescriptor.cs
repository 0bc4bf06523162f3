namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

    /// <summary>
    /// Collects what an uploaded address table tells about a station: the modules and submodules of the station by slot
    /// and subslot, and the addresses the table gives each of them, and then creates those addresses on them.
    /// </summary>
    public class UploadSlaveDescriptor
    {
        /// <summary>The subslot that stands for the module of a slot itself.</summary>
        private const int c_Module = -1;

        private readonly Dictionary<KeyValuePair<int, int>, IConfigBase> m_ConfigObjects = new Dictionary<KeyValuePair<int, int>, IConfigBase>();

        private readonly List<AddressDescriptor> m_Addresses = new List<AddressDescriptor>();

        /// <summary>Registers the module of the slot, or (with a subslot) the submodule of the slot and subslot.</summary>
        public void AddConfigObject(IConfigBase configObject, int slotNumber, int subslotNumber = c_Module)
        {
            if (configObject != null)
            {
                m_ConfigObjects[Key(slotNumber, subslotNumber)] = configObject;
            }
        }

        /// <summary>
        /// Gives the object registered at the slot and subslot (subslot -1: the module of the slot) an address: its start
        /// byte, its length in bytes, alarm OB, bit offset, I/O type and process image part. False where no object is
        /// registered there.
        /// </summary>
        public bool AddAddressDescriptor(int startAddress, int length, int alarmObNumber, int bitOffset, IoType ioType, int processImagePartNumber, int slotNumber, int subslotNumber)
        {
            var key = Key(slotNumber, subslotNumber);
            if (!m_ConfigObjects.ContainsKey(key))
            {
                return false;
            }
            m_Addresses.Add(new AddressDescriptor
            {
                Target = key,
                StartAddress = startAddress,
                Length = length,
                AlarmObNumber = alarmObNumber,
                BitOffset = bitOffset,
                IoType = ioType,
                ProcessImagePartNumber = processImagePartNumber
            });
            return true;
        }

        /// <summary>
        /// Packs the addresses into the classic format: a module has one input and one output address. The addresses of
        /// the submodules of a registered module (other than the head module, whose interface and ports keep theirs)
        /// go to that module, and each object's inputs and outputs are packed into one range each, from the lowest start
        /// to the highest end.
        /// </summary>
        public void PackAddresses(IConfigBase headModule)
        {
            foreach (AddressDescriptor address in m_Addresses)
            {
                var module = Key(address.Target.Key, c_Module);
                if (address.Target.Value != c_Module && m_ConfigObjects.TryGetValue(module, out IConfigBase owner)
                    && !Equals(owner.CoreObject, headModule?.CoreObject))
                {
                    address.Target = module;
                }
            }
            var packed = new List<AddressDescriptor>();
            foreach (var group in m_Addresses.GroupBy(a => new { a.Target, Direction = Direction(a.IoType) }))
            {
                if (group.Key.Direction == null)
                {
                    packed.AddRange(group);
                    continue;
                }
                AddressDescriptor first = group.OrderBy(a => a.StartAddress).First();
                int end = group.Max(a => a.StartAddress + a.Length);
                first.Length = end - first.StartAddress;
                packed.Add(first);
            }
            m_Addresses.Clear();
            m_Addresses.AddRange(packed);
        }

        /// <summary>Creates the addresses collected on their objects (lengths in bits, as an address keeps them).</summary>
        public void CreateModuleAddressesClassicFormat()
        {
            foreach (AddressDescriptor address in m_Addresses)
            {
                IConfigBase target = m_ConfigObjects[address.Target];
                IPropertyContainer created = AddressUtility.CreateAddressContainer(target.CoreObject, address.IoType, address.StartAddress, address.Length * 8, address.BitOffset, address.AlarmObNumber);
                created[AddressDataExtension.ProcessImagePartNumber].PropertyValue = address.ProcessImagePartNumber;
            }
            m_Addresses.Clear();
        }

        private static KeyValuePair<int, int> Key(int slotNumber, int subslotNumber)
        {
            return new KeyValuePair<int, int>(slotNumber, subslotNumber < 0 ? c_Module : subslotNumber);
        }

        /// <summary>Inputs or outputs (the ones packed); null for the other types (virtual addresses ...).</summary>
        private static IoType? Direction(IoType ioType)
        {
            return ioType == IoType.Input || ioType == IoType.Output ? ioType : (IoType?)null;
        }

        private sealed class AddressDescriptor
        {
            public KeyValuePair<int, int> Target { get; set; }
            public int StartAddress { get; set; }
            public int Length { get; set; }
            public int AlarmObNumber { get; set; }
            public int BitOffset { get; set; }
            public IoType IoType { get; set; }
            public int ProcessImagePartNumber { get; set; }
        }
    }
}

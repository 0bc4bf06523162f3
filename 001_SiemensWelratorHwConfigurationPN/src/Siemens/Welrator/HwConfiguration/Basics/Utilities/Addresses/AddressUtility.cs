namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

    /// <summary>
    /// The addresses of modules. An address is an object of the type "AddressObject" created under its module and
    /// linked to it through <see cref="Addresses"/>; it is also linked from the module's device (its address space,
    /// the project where the module is in no device) through <see cref="AddressSpace"/>, so that an address range can be
    /// checked against the others of the device. Its attributes are those <see cref="AddressDataExtension"/> reads;
    /// callers see it as a property container (one per address, so containers compare by reference).
    /// </summary>
    public static class AddressUtility
    {
        /// <summary>The config object type of an address.</summary>
        public const string AddressObjectTypeName = "AddressObject";

        /// <summary>The module's attributes that give the length in bytes of its input and output address.</summary>
        public const string InAddressRange = "InAddressRange";
        public const string OutAddressRange = "OutAddressRange";

        /// <summary>From a module to its addresses.</summary>
        public static readonly RelationId Addresses = GeneratedCodeHelper.CreateRelationId(221270);

        /// <summary>From a device (address space) to the addresses of its modules.</summary>
        public static readonly RelationId AddressSpace = GeneratedCodeHelper.CreateRelationId(221271);

        private static readonly ConditionalWeakTable<ICoreObject, AddressPropertyContainer> s_Containers = new ConditionalWeakTable<ICoreObject, AddressPropertyContainer>();

        /// <summary>The base address of a module from its input and output address: the input address where it has one.</summary>
        public static IPropertyContainer GetBaseAddressObject(IPropertyContainer inputAddress, IPropertyContainer outputAddress)
        {
            return inputAddress ?? outputAddress;
        }

        /// <summary>The process image parts the addresses are in; addresses in none are skipped.</summary>
        public static IEnumerable<uint> GetPipsFromAddressObjects(IEnumerable<IPropertyContainer> addresses)
        {
            return addresses.Where(address => address?[AddressDataExtension.ProcessImagePartNumber]?.PropertyValue != null)
                .Select(address => (uint)address.GetProcessImagePartNumber());
        }

        /// <summary>The addresses of the module, inputs before outputs, each by start address; none for no module.</summary>
        public static IEnumerable<IPropertyContainer> GetAllAddresses(this ICoreObject module)
        {
            if (module == null)
            {
                return Enumerable.Empty<IPropertyContainer>();
            }
            return AddressObjectsOf(module).Select(address => ContainerOf(address, module))
                .OrderBy(address => address.GetIoType(IoType.None) == IoType.Output ? 1 : 0)
                .ThenBy(address => address.GetStartAddress(0))
                .ThenBy(address => address.GetBitOffset(0))
                .ToList();
        }

        /// <summary>As <see cref="GetAllAddresses"/>, none for a module that was deleted.</summary>
        public static IEnumerable<IPropertyContainer> GetAllAddressesChecked(this ICoreObject module)
        {
            if (module == null || module.IsDeleted || module.IsDeleting)
            {
                return Enumerable.Empty<IPropertyContainer>();
            }
            return GetAllAddresses(module);
        }

        /// <summary>
        /// The module's first input and first output address; <paramref name="found"/> and the result tell whether the module
        /// has an address at all.
        /// </summary>
        public static bool GetAddressObjectsOfModule(ICoreObject module, out IPropertyContainer inputAddress, out IPropertyContainer outputAddress, out bool found)
        {
            List<IPropertyContainer> addresses = GetAllAddressesChecked(module).ToList();
            inputAddress = addresses.FirstOrDefault(address => address.GetIoType(IoType.None) != IoType.Output);
            outputAddress = addresses.FirstOrDefault(address => address.GetIoType(IoType.None) == IoType.Output);
            found = addresses.Count > 0;
            return found;
        }

        /// <summary>The module's base address: its first input address where it has one, else its first output address.</summary>
        public static IPropertyContainer GetBaseAddressInterfaceOfModule(ICoreObject module)
        {
            GetAddressObjectsOfModule(module, out IPropertyContainer inputAddress, out IPropertyContainer outputAddress, out bool _);
            return GetBaseAddressObject(inputAddress, outputAddress);
        }

        /// <summary>Whether the address's process image part can be linked to an OB: the address keeps one of its own.</summary>
        public static bool SupportsPipObLink(IPropertyContainer address)
        {
            return address?[AddressDataExtension.ProcessImagePartNumberS7Plus]?.PropertyValue != null;
        }

        /// <summary>Whether the module's addresses are packed: one of them starts within a byte or covers part of one.</summary>
        public static bool IsPackedModule(ICoreObject module)
        {
            return GetAllAddresses(module).Any(address => address.GetBitOffset(0) != 0 || address.GetLength(0) % 8 != 0);
        }

        /// <summary>
        /// Whether the bytes from <paramref name="startAddress"/> that <paramref name="length"/> bits cover are free for an
        /// address of the I/O type in the module's address space: no address of another module there overlaps them.
        /// </summary>
        public static bool IsAddressFree(ICoreObject module, int startAddress, int length, IoType ioType)
        {
            if (module == null)
            {
                throw new ArgumentNullException(nameof(module));
            }
            if (startAddress < 0)
            {
                return false;
            }
            int end = startAddress + Math.Max(1, (length + 7) / 8);
            return !AddressesOfSpace(module)
                .Where(address => !Equals(address.GetAddressee(false), module) && SameDirection(address.GetIoType(IoType.None), ioType))
                .Any(address => address.GetStartAddress(0) < end && startAddress < address.GetStartAddress(0) + Math.Max(1, address.GetLengthInByte(0)));
        }

        /// <summary>
        /// Creates an address of the module: its I/O type, start byte, length in bits, bit offset and alarm OB, linked to
        /// the module and its address space.
        /// </summary>
        public static IConfigObject CreateAddress(ICoreObject module, IoType ioType, int startAddress, int length, int bitOffset, int alarmObNumber)
        {
            return AddressDataExtension.ConfigObjectOf(CreateAddressObject(module, ioType, startAddress, length, bitOffset, alarmObNumber));
        }

        /// <summary>As <see cref="CreateAddress"/>, giving the address as its container.</summary>
        internal static IPropertyContainer CreateAddressContainer(ICoreObject module, IoType ioType, int startAddress, int length, int bitOffset, int alarmObNumber)
        {
            return ContainerOf(CreateAddressObject(module, ioType, startAddress, length, bitOffset, alarmObNumber), module);
        }

        private static ICoreObject CreateAddressObject(ICoreObject module, IoType ioType, int startAddress, int length, int bitOffset, int alarmObNumber)
        {
            if (module == null)
            {
                throw new ArgumentNullException(nameof(module));
            }
            ICoreObject address = module.Context.CreateObject(TypeId.InvalidId, module, new CreateParams { ChildRelationId = Addresses });
            CoreAttributeAccess.SetAttribute(address, "ConfigObjectTypeName", null, AddressObjectTypeName);
            CoreAttributeAccess.SetAttribute(address, AddressDataExtension.IoTypeName, null, (int)ioType);
            CoreAttributeAccess.SetAttribute(address, AddressDataExtension.StartAddress, null, startAddress);
            CoreAttributeAccess.SetAttribute(address, AddressDataExtension.Length, null, length);
            CoreAttributeAccess.SetAttribute(address, AddressDataExtension.BitOffset, null, bitOffset);
            CoreAttributeAccess.SetAttribute(address, AddressDataExtension.AlarmObNumber, null, alarmObNumber);
            AddressSpaceOf(module).AddLink(AddressSpace, address);
            return address;
        }

        /// <summary>As below, in the strict mode.</summary>
        public static void UpdateAddresses(ICoreObject module)
        {
            UpdateAddresses(module, RewireTagsMode.Strict);
        }

        /// <summary>
        /// Brings the module's addresses in line with its address ranges and its address space: where the module gives its
        /// input or output range in bytes (<see cref="InAddressRange"/>, <see cref="OutAddressRange"/>), an address of that
        /// direction gets that length, is created (at the first free byte) where the range is above 0 and deleted where it
        /// is 0. An address that overlaps one of another module then moves to the next free byte. The tags that use the
        /// addresses (the mode tells how to rewire them) are not kept with the addresses.
        /// </summary>
        public static void UpdateAddresses(ICoreObject module, RewireTagsMode rewireTagsMode)
        {
            if (module == null)
            {
                throw new ArgumentNullException(nameof(module));
            }
            if (module.IsDeleted)
            {
                return;
            }
            if (rewireTagsMode != RewireTagsMode.OnlyMove)
            {
                AdaptToRange(module, IoType.Input, ReadRange(module, InAddressRange));
                AdaptToRange(module, IoType.Output, ReadRange(module, OutAddressRange));
            }
            foreach (IPropertyContainer address in GetAllAddresses(module))
            {
                IoType ioType = address.GetIoType(IoType.None);
                int length = address.GetLength(0);
                if (!IsAddressFree(module, address.GetStartAddress(0), length, ioType))
                {
                    address.SetStartAddress(NextFreeAddress(module, address.GetStartAddress(0), length, ioType));
                }
            }
        }

        private static void AdaptToRange(ICoreObject module, IoType ioType, int? rangeInBytes)
        {
            if (rangeInBytes == null)
            {
                return;
            }
            List<IPropertyContainer> addresses = GetAllAddresses(module).Where(address => SameDirection(address.GetIoType(IoType.None), ioType)).ToList();
            if (rangeInBytes.Value <= 0)
            {
                foreach (IPropertyContainer address in addresses)
                {
                    ((AddressPropertyContainer)address).Address.Delete();
                }
                return;
            }
            if (addresses.Count == 0)
            {
                CreateAddress(module, ioType, NextFreeAddress(module, 0, rangeInBytes.Value * 8, ioType), rangeInBytes.Value * 8, 0, 0);
                return;
            }
            addresses[0][AddressDataExtension.Length].PropertyValue = rangeInBytes.Value * 8;
        }

        private static int NextFreeAddress(ICoreObject module, int from, int length, IoType ioType)
        {
            int start = Math.Max(0, from);
            while (!IsAddressFree(module, start, length, ioType))
            {
                start++;
            }
            return start;
        }

        /// <summary>Inputs and outputs lie in separate address areas; an address of no direction counts as an input.</summary>
        private static bool SameDirection(IoType left, IoType right)
        {
            return (left == IoType.Output) == (right == IoType.Output);
        }

        /// <summary>The module's range attribute, through its configuration object where it has one; null where it gives none.</summary>
        private static int? ReadRange(ICoreObject module, string name)
        {
            IConfigObject configObject = AddressDataExtension.ConfigObjectOf(module);
            if (configObject != null)
            {
                var code = new AttributeAccessCode();
                int range = configObject.AttributeAccess.GetAnyAttribute<int>(name, code, -1);
                return code.IsOkay && range >= 0 ? range : (int?)null;
            }
            return CoreAttributeAccess.GetAttribute(module, name, null, out int value) == CoreAttributeAccess.AccessCode.Okay ? value : (int?)null;
        }

        /// <summary>The address object of the IO type of the module (the one its range of that type is kept by), or null.</summary>
        public static ICoreObject GetAddressRangeController(this ICoreObject module, IoType ioType)
        {
            return module == null ? null
                : AddressObjectsOf(module).FirstOrDefault(address => ContainerOf(address, module).GetIoType(IoType.None) == ioType);
        }

        private static ICoreObject AddressSpaceOf(ICoreObject module)
        {
            return module.GetTarget() ?? module.GetEnvironment() ?? module;
        }

        private static IEnumerable<ICoreObject> AddressObjectsOf(ICoreObject module)
        {
            return module.GetLinkedObjects(Addresses).Cast<ICoreObject>().Where(address => !address.IsDeleted);
        }

        private static IEnumerable<IPropertyContainer> AddressesOfSpace(ICoreObject module)
        {
            return AddressSpaceOf(module).GetLinkedObjects(AddressSpace).Cast<ICoreObject>()
                .Where(address => !address.IsDeleted)
                .Select(address => ContainerOf(address, address.GetParent()));
        }

        private static IPropertyContainer ContainerOf(ICoreObject address, ICoreObject module)
        {
            return s_Containers.GetValue(address, a => new AddressPropertyContainer(a, module));
        }

        /// <summary>An address seen as a property container: an adapter per attribute of the address, and its addressee.</summary>
        private sealed class AddressPropertyContainer : IPropertyContainer
        {
            private static readonly string[] s_Properties =
            {
                AddressDataExtension.StartAddress, AddressDataExtension.Length, AddressDataExtension.BitOffset, AddressDataExtension.IoTypeName,
                AddressDataExtension.Tag, AddressDataExtension.ProcessImagePartNumber, AddressDataExtension.ProcessImagePartNumberS7Plus,
                AddressDataExtension.AlarmObNumber, AddressDataExtension.Addressee,
            };

            private readonly ICoreObject m_Module;

            public AddressPropertyContainer(ICoreObject address, ICoreObject module)
            {
                Address = address;
                m_Module = module;
            }

            public ICoreObject Address { get; }

            public event EventHandler ObjectChanged;

            public IList<string> Properties => s_Properties;

            public IPropertyAdapter this[string name]
            {
                get
                {
                    if (name == AddressDataExtension.Addressee)
                    {
                        return new AttributeAdapter(this, name) { ReadOnly = true };
                    }
                    return s_Properties.Contains(name) ? new AttributeAdapter(this, name) : null;
                }
            }

            private sealed class AttributeAdapter : PropertyAdapterBase
            {
                private readonly AddressPropertyContainer m_Container;

                public AttributeAdapter(AddressPropertyContainer container, string name)
                    : base(container, container.Address)
                {
                    m_Container = container;
                    PropertyName = name;
                    PropertyType = name == AddressDataExtension.Addressee ? typeof(ICoreObject) : typeof(int);
                }

                public override object PropertyValue
                {
                    get
                    {
                        if (PropertyName == AddressDataExtension.Addressee)
                        {
                            return m_Container.m_Module;
                        }
                        CoreAttributeAccess.GetAttribute(m_Container.Address, PropertyName, null, out object value);
                        return value;
                    }
                    set
                    {
                        if (ReadOnly)
                        {
                            throw new InvalidOperationException("The " + PropertyName + " of an address can't be set.");
                        }
                        CoreAttributeAccess.SetAttribute(m_Container.Address, PropertyName, null, value);
                        m_Container.ObjectChanged?.Invoke(m_Container, EventArgs.Empty);
                        OnPropertyChanged(new PropertyAdapterUpdateEventArgs(PropertyChangedReason.ValueChanged, true, false));
                    }
                }
            }
        }
    }
}

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses
{
    using System;
    using System.Globalization;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Meta;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

    /// <summary>
    /// Reads and writes the attributes of an address object (the property container of one address of a module):
    /// its start address (byte), length (bits), bit offset, I/O type, tag, process image parts, alarm OB and the
    /// object it addresses. A reader given a default returns it when the address lacks the attribute; without a
    /// default the attribute must be there.
    /// </summary>
    public static class AddressDataExtension
    {
        public const string StartAddress = "StartAddress";
        public const string Length = "Length";
        public const string BitOffset = "BitOffset";
        public const string IoTypeName = "IoType";
        public const string Tag = "Tag";
        public const string ProcessImagePartNumber = "ProcessImagePartNumber";
        public const string ProcessImagePartNumberS7Plus = "ProcessImagePartNumberS7Plus";
        public const string AlarmObNumber = "AlarmObNumber";
        public const string Addressee = "Addressee";

        public static int GetStartAddress(this IPropertyContainer address, int? defaultValue = null)
        {
            return (int)Read(address, StartAddress, defaultValue);
        }

        public static void SetStartAddress(this IPropertyContainer address, int startAddress)
        {
            Write(address, StartAddress, startAddress);
        }

        /// <summary>The length in bits.</summary>
        public static int GetLength(this IPropertyContainer address, int? defaultValue = null)
        {
            return (int)Read(address, Length, defaultValue);
        }

        /// <summary>The bytes the address covers from its start byte: its bit offset and length in bits, rounded up.</summary>
        public static int GetLengthInByte(this IPropertyContainer address, int? defaultValue = null)
        {
            long? bits = TryRead(address, Length);
            if (bits == null)
            {
                return (int)Read(address, Length, defaultValue);
            }
            long bitOffset = TryRead(address, BitOffset) ?? 0;
            return (int)((bitOffset + bits.Value + 7) / 8);
        }

        public static int GetBitOffset(this IPropertyContainer address, int? defaultValue = null)
        {
            return (int)Read(address, BitOffset, defaultValue);
        }

        public static IoType GetIoType(this IPropertyContainer address, IoType? defaultValue = null)
        {
            return (IoType)Read(address, IoTypeName, (long?)(int?)defaultValue);
        }

        public static int GetTag(this IPropertyContainer address, int? defaultValue = null)
        {
            return (int)Read(address, Tag, defaultValue);
        }

        public static int GetProcessImagePartNumber(this IPropertyContainer address, int? defaultValue = null)
        {
            return (int)Read(address, ProcessImagePartNumber, defaultValue);
        }

        public static int GetProcessImagePartNumberS7Plus(this IPropertyContainer address, int? defaultValue = null)
        {
            return (int)Read(address, ProcessImagePartNumberS7Plus, defaultValue);
        }

        public static void SetProcessImagePartNumberS7Plus(this IPropertyContainer address, int partNumber)
        {
            Write(address, ProcessImagePartNumberS7Plus, partNumber);
        }

        /// <summary>As above, on the address's configuration object.</summary>
        public static void SetProcessImagePartNumberS7Plus(IConfigObject address, int partNumber)
        {
            address.AttributeAccess.SetAnyAttribute(ProcessImagePartNumberS7Plus, partNumber);
        }

        public static long GetAlarmObNumber(this IPropertyContainer address, long? defaultValue = null)
        {
            return Read(address, AlarmObNumber, defaultValue);
        }

        /// <summary>The object the address belongs to (a module, submodule or virtual submodule); <paramref name="mustExist"/> true when the caller can't do without it.</summary>
        public static ICoreObject GetAddressee(this IPropertyContainer address, bool mustExist)
        {
            object value = address?[Addressee]?.PropertyValue;
            ICoreObject addressee = value as ICoreObject ?? (value as IConfigObject)?.CoreObject;
            if (addressee == null && mustExist)
            {
                throw new InvalidOperationException("The address has no addressee.");
            }
            return addressee;
        }

        public static IConfigObject GetAddresseeConfigObject(this IPropertyContainer address, bool mustExist)
        {
            object value = address?[Addressee]?.PropertyValue;
            IConfigObject configObject = value as IConfigObject ?? ConfigObjectOf(GetAddressee(address, mustExist));
            if (configObject == null && mustExist)
            {
                throw new InvalidOperationException("The addressee of the address has no configuration object.");
            }
            return configObject;
        }

        /// <summary>Whether both stand for the same address: one addressee, I/O type, start address and bit offset.</summary>
        public static bool CompareTo(this IPropertyContainer address, IPropertyContainer other)
        {
            if (ReferenceEquals(address, other))
            {
                return true;
            }
            if (address == null || other == null)
            {
                return false;
            }
            return Equals(address.GetAddressee(false), other.GetAddressee(false))
                && TryRead(address, IoTypeName) == TryRead(other, IoTypeName)
                && TryRead(address, StartAddress) == TryRead(other, StartAddress)
                && (TryRead(address, BitOffset) ?? 0) == (TryRead(other, BitOffset) ?? 0);
        }

        private static long Read(IPropertyContainer address, string name, long? defaultValue)
        {
            long? value = TryRead(address, name) ?? defaultValue;
            if (value == null)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "The address has no {0}.", name));
            }
            return value.Value;
        }

        private static long? TryRead(IPropertyContainer address, string name)
        {
            object value = address?[name]?.PropertyValue;
            return value == null ? (long?)null : Convert.ToInt64(value, CultureInfo.InvariantCulture);
        }

        private static void Write(IPropertyContainer address, string name, object value)
        {
            IPropertyAdapter adapter = address[name];
            if (adapter == null)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "The address has no {0}.", name));
            }
            adapter.PropertyValue = value;
        }

        /// <summary>The configuration object of the core object, through the facade its working context loads; null without one.</summary>
        internal static IConfigObject ConfigObjectOf(ICoreObject coreObject)
        {
            IWorkingContext workingContext = (coreObject?.Context as IDlc)?.WorkingContext;
            IHwcnBasicsFacade facade = workingContext?.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade;
            return facade?.GetConfigObject(coreObject);
        }
    }
}

// Stands in for the host framework's address service (the DLC Siemens.Automation.DomainServices.AddressService): the
// logical addresses of global tags, as text (%I0.0, %MW2, %QD4; German %E0.0, %AW2) and as descriptors whose categories
// are OperandRange (1 input, 2 output, 3 memory), OperandType (1 bit, 2 byte, 3 word, 4 double word, 5 long word),
// Address (the byte) and BitAddress (the bit of a bit address). Addresses are shown in the application's mnemonic (the
// setting General/Application/Mnemonic). The reservation and search of unused addresses are not served.
using System;
using Siemens.Automation.Basics;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Start.Entries;

namespace Siemens.Automation.DomainServices
{
    [DlcServiceId("Siemens.Automation.DomainServices.AddressService")]
    public sealed class AddressService : ServiceDlc, IAddressService
    {
        const string Ranges = "IQM", GermanRanges = "EAM", Widths = "XBWDL";

        static readonly Regex s_Address = new Regex(@"^%?\s*(?<range>[IQMEA])(?<width>[XBWDL]?)\s*(?<byte>\d+)(\.(?<bit>[0-7]))?$",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        public Mnemonic CurrentMnemonic =>
            (Mnemonic)((ISettingsService)WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.SettingsService")).GetValue<int>("General/Application/Mnemonic");

        /// <summary>The mnemonics the German letters of the ranges (E, A) are shown in.</summary>
        static bool IsGerman(Mnemonic mnemonic) =>
            mnemonic == Mnemonic.German || mnemonic == Mnemonic.DE || mnemonic == Mnemonic.GERMAN || mnemonic == Mnemonic.Ger || mnemonic == Mnemonic.AWL;

        /// <summary>The address as text, in the current mnemonic; null for a descriptor of no global range or width.</summary>
        public string GetUIRepresentation(IAddressDescriptor addressDescriptor)
        {
            int range = addressDescriptor.GetDecimalValueByCategory("OperandRange");
            int width = addressDescriptor.GetDecimalValueByCategory("OperandType");
            int address = addressDescriptor.GetDecimalValueByCategory("Address");
            if (range < 1 || range > Ranges.Length || width < 1 || width > Widths.Length || address < 0)
            {
                return null;
            }
            string letter = (IsGerman(CurrentMnemonic) ? GermanRanges : Ranges)[range - 1].ToString();
            return width == 1 ? string.Format(CultureInfo.InvariantCulture, "%{0}{1}.{2}", letter, address, addressDescriptor.GetDecimalValueByCategory("BitAddress"))
                : string.Format(CultureInfo.InvariantCulture, "%{0}{1}{2}", letter, Widths[width - 1], address);
        }

        /// <summary>The descriptor of the address text (in either mnemonic); null for a text that is no address of an input, output or memory.</summary>
        public IAddressDescriptor GetAddressDescriptor(string addressScope, string objectTypeName, string address)
        {
            Match match = s_Address.Match(address?.Trim() ?? string.Empty);
            if (!match.Success)
            {
                return null;
            }
            char rangeLetter = char.ToUpperInvariant(match.Groups["range"].Value[0]);
            int range = Ranges.IndexOf(rangeLetter) >= 0 ? Ranges.IndexOf(rangeLetter) + 1 : GermanRanges.IndexOf(rangeLetter) + 1;
            string widthLetter = match.Groups["width"].Value.ToUpperInvariant();
            bool bit = match.Groups["bit"].Success;
            if (bit != (widthLetter.Length == 0 || widthLetter == "X"))
            {
                return null;
            }
            var descriptor = new AddressDescriptor();
            descriptor.SetValueByCategory("OperandRange", range);
            descriptor.SetValueByCategory("OperandType", bit ? 1 : Widths.IndexOf(widthLetter[0]) + 1);
            descriptor.SetValueByCategory("Address", int.Parse(match.Groups["byte"].Value, CultureInfo.InvariantCulture));
            descriptor.SetValueByCategory("BitAddress", bit ? int.Parse(match.Groups["bit"].Value, CultureInfo.InvariantCulture) : -1);
            return descriptor;
        }

        /// <summary>The descriptor of the address text for a tag of the data type: null where the address's width is not the type's length.</summary>
        public IAddressDescriptor GetAddressDescriptor(string addressScope, string objectTypeName, string address, IBLDataType dataType)
        {
            IAddressDescriptor descriptor = GetAddressDescriptor(addressScope, objectTypeName, address);
            int width = descriptor?.GetDecimalValueByCategory("OperandType") ?? 0;
            return dataType != null && (width == 1 ? dataType.Length == 1 : dataType.Length == 4 << width) ? descriptor : null;
        }

        public IAddressDescriptor CreateAddressDescriptor(string addressScope, string objectTypeName) => new AddressDescriptor();

        public IAddressDescriptor[] GetNextUnusedAddresses(ICoreObject controllerTarget, IAddressDescriptor start, IBLDataType[] dataTypes) => throw new NotSupportedException();

        public bool ReserveAddress(ICoreObject controllerTarget, IAddressDescriptor addressDescriptor, IBLDataType dataType) => throw new NotSupportedException();

        public bool ReleaseReservedAddresses(ICoreObject controllerTarget, ICollection<IAddressDescriptor> addressDescriptors, ICollection<IBLDataType> dataTypes) =>
            throw new NotSupportedException();

        public IAddressDescriptor IncrementAddressByAddress(IAddressDescriptor address, IBLDataType dataType, int count, IBLDataType nextDataType) => throw new NotSupportedException();

        public IAddressDescriptor DecrementAddress(IAddressDescriptor address, IBLDataType dataType, IBLDataType previousDataType) => throw new NotSupportedException();

        /// <summary>The start changes no mnemonic while it runs.</summary>
        public event EventHandler MnemonicChangedEvent
        {
            add { }
            remove { }
        }
    }
}

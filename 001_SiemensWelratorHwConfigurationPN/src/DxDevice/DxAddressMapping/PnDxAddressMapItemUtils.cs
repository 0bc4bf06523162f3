/*
 * Formats and parses the texts of the address mapping cells: an address container's StartAddress
 * and Length become a "start...end" range, its Unit tells byte from word, and typed-in text is
 * read back into a number and a unit. It keeps the config object it was made with, and that
 * object's core object goes into each type adapter it makes.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxAddressMapping
{
    using System;
    using System.Globalization;
    using System.Linq;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces;

    /// <summary>
    /// The texts of the DX address mapping cells: an address as "start...end", a length as a number with its
    /// unit (1: Byte, 2: Word), read back from such texts.
    /// </summary>
    internal class PnDxAddressMapItemUtils : IPnDxAddressMapItemUtils
    {
        /// <summary>
        /// These unit codes are what Unit holds and what GetUnitFromString returns; a missing Unit
        /// counts as byte.
        /// </summary>
        private const int s_UnitByte = 1;
        private const int s_UnitWord = 2;

        public PnDxAddressMapItemUtils(IConfigBase configObject)
        {
            ConfigObject = configObject;
        }

        public IConfigBase ConfigObject { get; }

        public string GetAddressFormattedString(IPropertyContainer addressObject)
        {
            // A missing container or StartAddress gives -1, and a missing Length gives 0, so both
            // end in the empty-text case below.
            long start = Convert.ToInt64(addressObject?["StartAddress"]?.PropertyValue ?? -1L, CultureInfo.InvariantCulture);
            long length = Convert.ToInt64(addressObject?["Length"]?.PropertyValue ?? 0L, CultureInfo.InvariantCulture);
            // Unset or zero-length addresses show nothing, and neither do negative values.
            if (start < 0 || length <= 0)
                return string.Empty;
            // The end is inclusive, so start 10 and length 4 give "10...13".
            return string.Format(CultureInfo.InvariantCulture, "{0}...{1}", start, start + length - 1);
        }

        public bool AddressUnitIsWord(IPropertyContainer addressObject)
        {
            return Convert.ToInt32(addressObject?["Unit"]?.PropertyValue ?? s_UnitByte, CultureInfo.InvariantCulture) == s_UnitWord;
        }

        public short GetFirstNumberFromString(object value)
        {
            // Leading non-digits are skipped and the first run of digits is kept, so "IB 12.3"
            // gives "12", and null or text with no digit gives an empty string.
            string digits = new string((value?.ToString() ?? string.Empty).SkipWhile(c => !char.IsDigit(c)).TakeWhile(char.IsDigit).ToArray());
            // NumberStyles.None takes plain digits only. Both an empty run and a value beyond
            // short, such as "40000", fail to parse and give -1.
            return short.TryParse(digits, NumberStyles.None, CultureInfo.InvariantCulture, out short number) ? number : (short)-1;
        }

        public int GetUnitFromString(object value)
        {
            string text = value?.ToString() ?? string.Empty;
            // Any text holding "Word" in any case gives the word unit; all other text, and null,
            // gives byte.
            return text.IndexOf("Word", StringComparison.OrdinalIgnoreCase) >= 0 ? s_UnitWord : s_UnitByte;
        }

        public IPropertyAdapter CreateTypePropertyAdapter(string propertyName)
        {
            // With no config object the adapter gets a null core object.
            return new SimplePropertyAdapter(propertyName, typeof(string)) { CoreObject = ConfigObject?.CoreObject };
        }
    }
}

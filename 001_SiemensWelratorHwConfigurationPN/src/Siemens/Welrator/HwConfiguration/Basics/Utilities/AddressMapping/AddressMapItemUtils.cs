using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    /// <summary>
    /// The texts of the address mapping cells of an object's grid (e.g. an I-device interface): an address as
    /// "start...end", a length as a number with its unit (1: Byte, 2: Word), read back from such texts.
    /// </summary>
    public class AddressMapItemUtils : IAddressMapItemUtils
    {
        private const int s_UnitByte = 1;
        private const int s_UnitWord = 2;

        public AddressMapItemUtils(IConfigBase configObject)
        {
            ConfigObject = configObject;
        }

        public IConfigBase ConfigObject { get; }

        public short GetFirstNumberFromString(object value)
        {
            string digits = new string((value?.ToString() ?? string.Empty).SkipWhile(c => !char.IsDigit(c)).TakeWhile(char.IsDigit).ToArray());
            return short.TryParse(digits, NumberStyles.None, CultureInfo.InvariantCulture, out short number) ? number : (short)0;
        }

        public int GetUnitFromString(object value)
        {
            string text = value?.ToString() ?? string.Empty;
            return text.IndexOf("Word", StringComparison.OrdinalIgnoreCase) >= 0 ? s_UnitWord : s_UnitByte;
        }

        public string GetAddressFormattedString(IPropertyContainer addressInterface, IWorkingContext workingContext)
        {
            long start = Convert.ToInt64(addressInterface?["StartAddress"]?.PropertyValue ?? -1L, CultureInfo.InvariantCulture);
            long length = Convert.ToInt64(addressInterface?["Length"]?.PropertyValue ?? 0L, CultureInfo.InvariantCulture);
            if (start < 0 || length <= 0)
                return string.Empty;
            return string.Format(CultureInfo.InvariantCulture, "{0}...{1}", start, start + length - 1);
        }

        /// <summary>The adapter of a row's type cell: the actual type, and the types it can take when the type may change.</summary>
        public IPropertyAdapter CreateTypePropertyAdapter(string propertyName, Type propertyType, bool allowTypeChange, object actualType, IList<string> possibleTypeElements)
        {
            var adapter = new SimplePropertyAdapter(propertyName, propertyType) { CoreObject = ConfigObject?.CoreObject, ReadOnly = !allowTypeChange };
            adapter.PropertyValue = actualType;
            if (allowTypeChange && possibleTypeElements != null)
            {
                adapter.NamedValues = possibleTypeElements.Select(type => new NamedValue(new MultiLanguageString(type), type)).ToList();
            }
            return adapter;
        }
    }
}

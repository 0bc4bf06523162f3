using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    /// <summary>
    /// The conversions between an address mapping cell's text and its values.
    /// </summary>
    public interface IAddressMapItemUtils
    {
        /// <summary>The first number in the text (e.g. the length of "4 Byte").</summary>
        short GetFirstNumberFromString(object value);

        /// <summary>The unit the text names after its number.</summary>
        int GetUnitFromString(object value);

        /// <summary>The address of the address interface as the grid shows it.</summary>
        string GetAddressFormattedString(IPropertyContainer addressInterface, IWorkingContext workingContext);

        /// <summary>The adapter of a row's type cell: its value, and the values it can take when the type may change.</summary>
        IPropertyAdapter CreateTypePropertyAdapter(string propertyName, Type propertyType, bool allowTypeChange, object actualType, IList<string> possibleTypeElements);
    }
}

using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Abstraction.Dialogs;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxAddressMapping;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.IOComm;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces
{
    /// <summary>
    /// Redundancy for some helper-functions -> static classes on free methods need test :-/
    /// </summary>
    public interface IPnDxAddressMapItemUtils
    {
        /// <summary>
        /// Gets the address formatted string for display.
        /// </summary>
        /// <param name="addressObject">The address object.</param>
        /// <returns>Returns formatted address</returns>
        string GetAddressFormattedString(IPropertyContainer addressObject);

        /// <summary>
        /// Determines whether the unit of the given addressobject is word.
        /// </summary>
        /// <param name="addressObject">The address object.</param>
        /// <returns><c>true</c> if [is address unit word]; otherwise, <c>false</c>.</returns>
        bool AddressUnitIsWord(IPropertyContainer addressObject);

        /// <summary>
        /// Gets the first number from string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The number as short</returns>
        short GetFirstNumberFromString(object value);

        /// <summary>
        /// Convert a IOProperty to address unit (e.g. "byte" or "bit")
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Corresponding address unit number</returns>
        int GetUnitFromString(object value);

        /// <summary>
        /// Creates the type property adapter.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>IPropertyAdapter for the control</returns>
        IPropertyAdapter CreateTypePropertyAdapter(string propertyName);
    }
}

using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces
{
    /// <summary>
    /// Interface for Validation methods of AddressMapping to enhance testability
    /// </summary>
    internal interface IPnDxAddressMappingValidator
    {
        /// <summary>
        /// Validates the name of the relation.
        /// </summary>
        /// <param name="inputValue">The input value.</param>
        /// <param name="typeContext">The type context.</param>
        /// <param name="cultureInfo">The culture info.</param>
        /// <param name="errorInfo">The error info.</param>
        /// <returns><c>true</c> if input string is valid, <c>false</c> otherwise</returns>
        bool ValidateRelationName(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo);
    }
}

using Siemens.Automation.Basics.DataBinding;
using System.ComponentModel;
using System.Globalization;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.PnSecurityClass
{
    /// <summary>
    /// Interface for security class EOM property adapter handlers.
    /// </summary>
    internal interface IPnSecurityClassEomPropertyAdapterComponent
    {
        /// <summary>Gets a value indicating whether this instance is editable.</summary>
        /// <value> <c>true</c> if this instance is editable; otherwise, <c>false</c>.</value>
        bool Enable { get; set; }
 
        /// <summary>Gets the handler to get the property.</summary>
        /// <param name="propertyAdapter">The property adapter.</param>
        /// <returns>The property value.</returns>
        object GetHandler(IPropertyAdapter propertyAdapter);
       
        /// <summary>The handler to set the property.</summary>
        /// <param name="propertyAdapter">The property adapter.</param>
        /// <param name="propertyValue">The property value.</param>
        void SetHandler(IPropertyAdapter propertyAdapter, object propertyValue);       

        /// <summary>Validates the input value.</summary>
        /// <param name="inputValue">The input value.</param>
        /// <param name="typeContext">The type context.</param>
        /// <param name="cultureInfo">The culture info.</param>
        /// <param name="errorInfo">The error info.</param>
        bool ValidateInputValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo);                
    }
}

using System;
using System.Globalization;
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.PowerUsageCalculation
{
   /// <summary>
   /// Validates the user input
   /// </summary>
   internal class PowerUsageValidateValueAdapter : IPropertyValidateValue
   {
      /// <summary>
      /// containing Property
      /// </summary>
      private readonly object m_PropertyOwner;

      /// <summary>
      /// Initialize the <i>PowerUsageValidateValueAdapter</i>.  
      /// </summary>
      /// <param name="propertyOwner">Property Owner</param>
      internal PowerUsageValidateValueAdapter(object propertyOwner)
      {
         m_PropertyOwner = propertyOwner;
      }

      /// <summary>
      /// Validates the Input value for the current property and also provides the message to the user (if required)
      /// </summary>
      /// <param name="inputValue">input value to be validated.</param>
      /// <param name="typeContext">type context for TypeConverter.</param>
      /// <param name="cultureInfo">culture info.</param>
      /// <param name="errorInfo">info corresponding to error cases.</param>
      /// <returns>true for valid</returns>
      public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
      {
         // Without error info or an owner the input is rejected and errorInfo is left untouched.
         if ((errorInfo == null)||(m_PropertyOwner == null))
            return false;
                           
         // The input value itself is never inspected. The value is valid exactly when the owner's
         // "IsOutOfRange" property converts to false, and the owner must be an IPropertyContainer
         // holding that property.
         bool result = !Convert.ToBoolean((m_PropertyOwner as IPropertyContainer)["IsOutOfRange"].PropertyValue, CultureInfo.CurrentCulture);
         errorInfo.ErrorState = result ? ErrorState.No : ErrorState.Error;
         // No message text is set, so the error state alone marks an overloaded entry.
         errorInfo.ErrorDescription = string.Empty;
         return result;
      }
   }
}

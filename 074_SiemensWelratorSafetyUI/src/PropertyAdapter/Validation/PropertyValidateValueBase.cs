/*
 * Gives validators a typed hook by casting the incoming object to TType and passing it with the
 * error record to OnValidateValue. Type context and culture are not used.
 */
using System.ComponentModel;
using System.Globalization;

using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.Safety.UI.PropertyAdapter.Validation
{
    internal abstract class PropertyValidateValueBase<TType> : IPropertyValidateValue
    {
        protected abstract bool OnValidateValue(TType inputValue, IErrorInfo errorInfo);

        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // A value of another type throws InvalidCastException, and null with a value-type
            // TType throws NullReferenceException.
            return OnValidateValue((TType)inputValue, errorInfo);
        }
    }
}

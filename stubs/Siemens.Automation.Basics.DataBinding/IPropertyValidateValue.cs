// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.IPropertyValidateValue.
namespace Siemens.Automation.Basics.DataBinding
{
    public interface IPropertyValidateValue
    {
        bool ValidateValue(object inputValue, System.ComponentModel.ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo);
    }
}

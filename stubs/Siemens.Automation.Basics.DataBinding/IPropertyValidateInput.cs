// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.IPropertyValidateInput: checks
// the text typed into a cell before it is converted.
namespace Siemens.Automation.Basics.DataBinding
{
    public interface IPropertyValidateInput
    {
        bool ValidateInput(string inputValue, System.ComponentModel.ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo);
    }
}

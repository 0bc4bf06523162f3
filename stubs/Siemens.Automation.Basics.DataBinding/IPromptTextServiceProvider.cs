// Stands in for the host framework's Siemens.Automation.Basics.DataBinding interface IPromptTextServiceProvider, as the PLC languages name it.
namespace Siemens.Automation.Basics.DataBinding
{
    public interface IPromptTextServiceProvider
    {
        object GetPromptText(System.ComponentModel.ITypeDescriptorContext typeDescriptorContext, System.Globalization.CultureInfo cultureInfo);
        bool IsPromptText(System.ComponentModel.ITypeDescriptorContext typeDescriptorContext);
    }
}

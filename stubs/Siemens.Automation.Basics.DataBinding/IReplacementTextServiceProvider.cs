// Stands in for the host framework's Siemens.Automation.Basics.DataBinding interface IReplacementTextServiceProvider: a text shown
// in place of a property's value.
namespace Siemens.Automation.Basics.DataBinding
{
    public interface IReplacementTextServiceProvider
    {
        object GetReplacementText(System.ComponentModel.ITypeDescriptorContext typeDescriptorContext, System.Globalization.CultureInfo cultureInfo);
        bool IsReplacementText(System.ComponentModel.ITypeDescriptorContext typeDescriptorContext);
    }
}

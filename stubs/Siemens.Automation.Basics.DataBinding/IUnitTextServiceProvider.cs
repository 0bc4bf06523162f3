// Stands in for the host framework's Siemens.Automation.Basics.DataBinding interface IUnitTextServiceProvider: a unit text shown
// beside a property's value.
namespace Siemens.Automation.Basics.DataBinding
{
    public interface IUnitTextServiceProvider
    {
        object GetUnitText(System.ComponentModel.ITypeDescriptorContext typeDescriptorContext, System.Globalization.CultureInfo cultureInfo);
        bool IsUnitAvailable(System.ComponentModel.ITypeDescriptorContext typeDescriptorContext);
    }
}

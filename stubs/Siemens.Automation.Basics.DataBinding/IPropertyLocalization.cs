// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.IPropertyLocalization.
namespace Siemens.Automation.Basics.DataBinding
{
    public interface IPropertyLocalization
    {
        Siemens.Automation.Basics.MultiLanguageString GetAttributeName(System.ComponentModel.ITypeDescriptorContext typeContext);
    }
}

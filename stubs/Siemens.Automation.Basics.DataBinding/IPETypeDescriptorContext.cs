// Stand-in for the host framework: the context a property editor gives a type converter or editor: the property
// adapter of the property being edited.
namespace Siemens.Automation.Basics.DataBinding
{
    public interface IPETypeDescriptorContext : System.ComponentModel.ITypeDescriptorContext
    {
        IPropertyAdapter PropertyAdapter { get; }
    }
}

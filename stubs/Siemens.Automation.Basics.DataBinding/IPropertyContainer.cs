// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.IPropertyContainer.
namespace Siemens.Automation.Basics.DataBinding
{
    public interface IPropertyContainer
    {
        event System.EventHandler ObjectChanged;
        System.Collections.Generic.IList<string> Properties { get; }
        IPropertyAdapter this[string name] { get; }
    }
}

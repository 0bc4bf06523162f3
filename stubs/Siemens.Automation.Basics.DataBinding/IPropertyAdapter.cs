// Stands in for the host framework's data binding: the adapter through which a view binds to one
// property of an object.
namespace Siemens.Automation.Basics.DataBinding
{
    public interface IPropertyAdapter
    {
    }
}

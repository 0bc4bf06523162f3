// Stands in for the host framework's Siemens.Automation.Basics.DataBinding interface IPropertyAdapterInitialize:
// a property adapter that forwards to a base adapter handed to it after creation.
namespace Siemens.Automation.Basics.DataBinding
{
    public interface IPropertyAdapterInitialize
    {
        void SetBasePropertyAdapter(IPropertyAdapter baseAdapter);
    }
}

// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.IPropertyAdapter.
namespace Siemens.Automation.Basics.DataBinding
{
    public interface IPropertyAdapter : System.IServiceProvider
    {
        string PropertyName { get; }
        object PropertyOwner { get; }
        System.Type PropertyType { get; }
        object PropertyValue { get; set; }
        bool ReadOnly { get; }
        void SetValueWithoutCommand(object value);
        System.ComponentModel.TypeConverter TypeConverter { get; }
        object TypeEditor { get; }
        bool Browsable { get; }
        bool Enable { get; }
        event System.EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;
    }
}

// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.PEPropertySetValueCmdArgsCollection: the arguments of
// the command that sets a property's value from a property editor (the adapter, the value, and further arguments).
namespace Siemens.Automation.Basics.DataBinding
{
    public class PEPropertySetValueCmdArgsCollection : Siemens.Automation.Basics.NameObjectCollection
    {
        public PEPropertySetValueCmdArgsCollection(IPropertyAdapter propertyAdapter, object value)
            : this(propertyAdapter, value, null)
        {
        }

        public PEPropertySetValueCmdArgsCollection(IPropertyAdapter propertyAdapter, object value, Siemens.Automation.Basics.NameObjectCollection arguments)
        {
            Add("PropertyAdapter", propertyAdapter);
            Add("Value", value);
            if (arguments != null)
                foreach (string name in arguments.AllKeys)
                    if (name != "PropertyAdapter" && name != "Value")
                        Add(name, arguments[name]);
        }

        public IPropertyAdapter PropertyAdapter => this["PropertyAdapter"] as IPropertyAdapter;

        public object Value => this["Value"];
    }
}

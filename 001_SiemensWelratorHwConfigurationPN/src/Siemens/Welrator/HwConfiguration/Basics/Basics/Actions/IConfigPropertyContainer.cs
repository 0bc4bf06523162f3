using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>The property adapters of an object's view, by property name.</summary>
    public interface IConfigPropertyContainer
    {
        void AddPropertyAdapter(string propertyName, IPropertyAdapter value);

        /// <summary>Adds the adapter unless the property already has one; false then.</summary>
        bool TryAddPropertyAdapter(string propertyName, IPropertyAdapter value);
    }
}

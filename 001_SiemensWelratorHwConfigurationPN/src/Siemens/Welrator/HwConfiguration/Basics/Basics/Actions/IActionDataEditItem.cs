using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>An object of an edit, with the property adapters asked for.</summary>
    public interface IActionDataEditItem : IActionDataItem
    {
        IList<string> AdapterNames { get; }

        /// <summary>Asks for the adapter of the property under the name.</summary>
        void AddPropertyAdapterRequest(string adapterName, string propertyName);

        bool TryAddPropertyAdapter(IPropertyAdapter propertyAdapter, int priority);

        /// <summary>Adds the adapter at the default priority.</summary>
        bool TryAddPropertyAdapter(IPropertyAdapter propertyAdapter);
    }
}

using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>An item of an edit that asks for property adapters by name; where several ACFs offer one, the highest priority wins.</summary>
    public interface IActionDataPrioEditItem : IActionDataItem
    {
        /// <summary>The names of the adapters asked for.</summary>
        IList<string> AdapterNames { get; }

        /// <summary>Offers the adapter; false when one of a higher priority is already there.</summary>
        bool TryAddPropertyAdapter(IPropertyAdapter propertyAdapter, int priority);
    }
}

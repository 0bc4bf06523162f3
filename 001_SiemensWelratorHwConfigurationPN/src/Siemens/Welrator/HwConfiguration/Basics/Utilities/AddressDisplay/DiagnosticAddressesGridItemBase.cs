using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressDisplay
{
    /// <summary>
    /// A row of the grid of diagnostic addresses: the adapters that give its cells, by their property names.
    /// </summary>
    public class DiagnosticAddressesGridItemBase
    {
        private readonly Dictionary<string, IPropertyAdapter> m_Adapters = new Dictionary<string, IPropertyAdapter>();

        public DiagnosticAddressesGridItemBase(IEnumerable<IPropertyAdapter> adapters)
        {
            if (adapters != null)
            {
                foreach (IPropertyAdapter adapter in adapters)
                {
                    if (adapter?.PropertyName != null)
                    {
                        m_Adapters[adapter.PropertyName] = adapter;
                    }
                }
            }
        }

        /// <summary>The adapter of the column's name, null when the row has none.</summary>
        public IPropertyAdapter this[string propertyName] => propertyName != null && m_Adapters.TryGetValue(propertyName, out IPropertyAdapter adapter) ? adapter : null;

        public IEnumerable<IPropertyAdapter> Adapters => m_Adapters.Values;
    }
}

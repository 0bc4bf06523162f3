// Stands in for the host framework's Siemens.Automation.FrameApplication.DataBinding.PropertyAdapterCollection:
// the property adapters of a row, in order.
using System.Collections.ObjectModel;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Automation.FrameApplication.DataBinding
{
    public class PropertyAdapterCollection : Collection<IPropertyAdapter>
    {
    }
}

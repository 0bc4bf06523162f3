using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.MultipleMrp
{
    /// <summary>
    /// Interface for handle adding properties to MRP instance data items.
    /// </summary>
    internal interface IMrpInstancePropertyAdapterHandler
    {
        /// <summary>
        /// Add property adapters to MrpInstanceDataItems.
        /// </summary>
        void AddPropertyAdapters(IEnumerable< IActionDataItem> prioItems, string editMode, bool discoverAll = false);

    }
}

using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.Customization
{
    /// <summary>
    /// Filters the hardware catalog of a view: which levels and nodes it shows; raises ReapplyFilter
    /// when its answers change.
    /// </summary>
    public interface ICatalogFilterStrategy
    {
        void Init(IWorkingContext workingContext, string viewType, IConfigBase scope);

        bool IsLevelVisible(ICatalogTreeEntryInfo catalogTreeEntryInfo);

        bool IsVisibleTreeNode(ICatalogTreeEntryInfo catalogTreeEntryInfo);

        event EventHandler ReapplyFilter;
    }
}

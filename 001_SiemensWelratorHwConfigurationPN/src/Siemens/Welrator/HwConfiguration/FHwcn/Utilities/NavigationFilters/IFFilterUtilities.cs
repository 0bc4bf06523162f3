using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.FHwcn.Utilities.NavigationFilters
{
    /// <summary>The filters of navigation results, for the failsafe parts.</summary>
    public interface IFFilterUtilities
    {
        T CreateNavigationFilter<T>() where T : IFailsafeNavigationFilterBase;

        /// <summary>The objects that pass every filter.</summary>
        IEnumerable<ICoreObject> FilterNavigationResult(IEnumerable<ICoreObject> navigationResult, IEnumerable<IFailsafeNavigationFilterBase> filters);
    }
}

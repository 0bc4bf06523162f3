using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Runtime group queries on the level of core objects rather than the failsafe object model.
    /// </summary>
    public interface IClassifierRuntimegroupLogic
    {
        /// <summary>
        /// Return the main safety of the passed runtime group. If this is null and the controller target has the fail safe
        /// option the first main safety is returned.
        /// </summary>
        /// <param name="controllerTarget">The CPU</param>
        /// <param name="runtimegroupInfo">The rtg. If this is null the first main safety of the first runtime group is
        /// returned</param>
        /// <returns>The main safety of the passed rtg or the first main safety of the first rtg or null if none is found
        /// </returns>
        ICoreObject GetMainSafety(ICoreObject controllerTarget, IFRuntimegroup runtimegroupInfo);

        /// <summary>
        /// Return all runtime groups of the passed CPU or an empty list
        /// </summary>
        /// <param name="controllerTarget">The CPU core object</param>
        /// <returns>A list of runtime groups or an empty list are returned</returns>
        List<IFRuntimegroup> GetRuntimegroups(ICoreObject controllerTarget);
    }
}

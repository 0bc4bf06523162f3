using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The by copy iecpl version logic object, as its users call it.
    /// </summary>
    public interface IByCopyIecplVersionLogicObject
    {
        IEnumerable<ICoreObject> GetDependenciesIndependentOfState();

        IEnumerable<ICoreObject> GetDependentsForUpgrade();

        bool HasDependenciesForUpgrade();

        void AddDependency(IVersionObject dependencyVersionObject);
    }
}

using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.ProgUnit.CrossReference
{
    /// <summary>
    /// The system constant usage info, as its users call it: which system constants of a target the program uses, and
    /// where.
    /// </summary>
    public interface ISystemConstantUsageInfo
    {
        /// <summary>The system constants of the target's tag tables that are used.</summary>
        IList<IBLTag> GetUsedSystemConstants(ICoreObject controllerTarget);

        /// <summary>The objects that use the system constant.</summary>
        IEnumerable<ICoreObject> GetUsingObjects(ICoreObject systemConstant);
    }
}

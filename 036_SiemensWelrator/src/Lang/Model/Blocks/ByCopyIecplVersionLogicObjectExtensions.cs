using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The dependencies of a copy version element of the type library, handed on to its version logic object.
    /// </summary>
    public static class ByCopyIecplVersionLogicObjectExtensions
    {
        /// <summary>The copy version elements the element depends on, whatever their state.</summary>
        public static IList<ICoreObject> GetDependenciesIndependentOfState(this ICoreObject copyVersionElement)
        {
            return GetVersionLogicObject(copyVersionElement).GetDependenciesIndependentOfState().ToList();
        }

        /// <summary>Whether the element has dependencies an upgrade has to follow.</summary>
        public static bool HasDependenciesForUpgrade(this ICoreObject copyVersionElement)
        {
            return GetVersionLogicObject(copyVersionElement).HasDependenciesForUpgrade();
        }

        /// <summary>Makes the element depend on the version of the used copy version element.</summary>
        public static void AddDependency(this ICoreObject copyVersionElement, ICoreObject usedCopyVersionElement)
        {
            GetVersionLogicObject(copyVersionElement).AddDependency(usedCopyVersionElement.GetService<IVersionObject>());
        }

        private static IByCopyIecplVersionLogicObject GetVersionLogicObject(ICoreObject copyVersionElement)
        {
            return (IByCopyIecplVersionLogicObject)copyVersionElement.GetService<IVersionObject>();
        }
    }
}

using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOLInternal
{
    /// <summary>
    /// Tells which system named value types (the system library's constants and enumerations) a
    /// software target uses, and in which version.
    /// </summary>
    public interface ISystemNamedValueTypeUsageProvider
    {
        /// <summary>The used system named value types, by fully qualified name, with their versions.</summary>
        Dictionary<string, string> GetAllSystemNamedValueTypes(IWorkingContext workingContext, ISwTarget swTarget, IIdentManager identManager);

        /// <summary>The version of the named value type the target uses; null when it uses none.</summary>
        string GetSystemNamedValueVersion(IWorkingContext workingContext, ISwTarget swTarget, string namedValueTypeUsedInUnitFqn);
    }
}

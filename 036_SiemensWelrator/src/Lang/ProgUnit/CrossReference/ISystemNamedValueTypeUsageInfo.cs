using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.NamedValues;

namespace Siemens.Welrator.Lang.ProgUnit.CrossReference
{
    /// <summary>
    /// The system named value type usage info, as its users call it: the named value types of the system
    /// library a target uses, the units that use one of them and the system library version it comes from.
    /// </summary>
    public interface ISystemNamedValueTypeUsageInfo
    {
        IEnumerable<INamedValueTypeDeclaration> GetSystemNamedValueTypes(ICoreObject controllerTarget);

        bool TryGetUsingUnitNames(INamedValueTypeDeclaration namedValueTypeDeclaration, out IEnumerable<string> usingUnitNames);

        bool TryGetSystemLibraryVersion(INamedValueTypeDeclaration namedValueTypeDeclaration, ICoreObject controllerTarget, out string systemLibraryVersion);
    }
}

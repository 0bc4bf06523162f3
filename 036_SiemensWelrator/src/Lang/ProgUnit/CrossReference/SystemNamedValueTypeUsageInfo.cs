using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.NamedValues;

namespace Siemens.Welrator.Lang.ProgUnit.CrossReference
{
    /// <summary>
    /// Finds the named value types of the system library that a target uses, through the target's software
    /// target (got through the core-to-domain-object support): its semantic tree holds the declarations, its
    /// system library resolver the versions. The semantic tree factory and the resolver offer no lookup of
    /// declarations or versions yet, so a target gives no system named value types and no lookup succeeds.
    /// </summary>
    internal class SystemNamedValueTypeUsageInfo : ISystemNamedValueTypeUsageInfo
    {
        private readonly ICoreToDomainObjectSupport m_CoreToSplDomainObjectSupport;
        private readonly ISemanticTreeFactory m_SemanticTreeFactory;
        private readonly ISystemLibraryElementsResolverFactory m_SystemLibraryElementsResolverFactory;

        public SystemNamedValueTypeUsageInfo(ICoreToDomainObjectSupport coreToSplDomainObjectSupport, ISemanticTreeFactory semanticTreeFactory,
            ISystemLibraryElementsResolverFactory systemLibraryElementsResolverFactory)
        {
            m_CoreToSplDomainObjectSupport = coreToSplDomainObjectSupport ?? throw new ArgumentNullException(nameof(coreToSplDomainObjectSupport));
            m_SemanticTreeFactory = semanticTreeFactory ?? throw new ArgumentNullException(nameof(semanticTreeFactory));
            m_SystemLibraryElementsResolverFactory = systemLibraryElementsResolverFactory ?? throw new ArgumentNullException(nameof(systemLibraryElementsResolverFactory));
        }

        public IEnumerable<INamedValueTypeDeclaration> GetSystemNamedValueTypes(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException(nameof(controllerTarget));
            }
            return Enumerable.Empty<INamedValueTypeDeclaration>();
        }

        public bool TryGetUsingUnitNames(INamedValueTypeDeclaration namedValueTypeDeclaration, out IEnumerable<string> usingUnitNames)
        {
            if (namedValueTypeDeclaration == null)
            {
                throw new ArgumentNullException(nameof(namedValueTypeDeclaration));
            }
            usingUnitNames = Enumerable.Empty<string>();
            return false;
        }

        public bool TryGetSystemLibraryVersion(INamedValueTypeDeclaration namedValueTypeDeclaration, ICoreObject controllerTarget, out string systemLibraryVersion)
        {
            if (namedValueTypeDeclaration == null)
            {
                throw new ArgumentNullException(nameof(namedValueTypeDeclaration));
            }
            if (controllerTarget == null)
            {
                throw new ArgumentNullException(nameof(controllerTarget));
            }
            systemLibraryVersion = null;
            return false;
        }
    }
}

/*
 * Declares the builder that turns software units and system elements into VelvoTro content
 * objects. Unit building is layered: the reference container, the published interface fingerprint,
 * the unit fingerprints and the unit block info each come from their own builder method and are
 * all arguments of BuildPlcUnit, so they must be built before it. System blocks, named value types
 * and constants each have a separate builder that takes its own usage info.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.NamedValues;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using System.Collections.Generic;
using Siemens.Welrator.Lang.ProgUnit.CrossReference;

namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    internal interface VelvoTroContentObjectBuilder
    {
        VelvoTroUnit BuildPlcUnit(ISplSwUnit unit,
            VelvoTroUnitReferenceContainer unitReferenceContainer,
            IFingerprintInfo publishedInterfaceFingerprint,
            IEnumerable<IFingerprintInfo> unitFingerprints,
            VelvoTroUnitBlockInfo unitBlockInfo);
        /// <summary>
        /// Reference collection is delegated to the ISplSwUnitReferenceAnalyzer that is passed in.
        /// </summary>
        VelvoTroUnitReferenceContainer BuildPlcUnitReferenceContainer(ISplSwUnit unit, ISplSwUnitReferenceAnalyzer unitReferenceService);
        IFingerprintInfo BuildPublishedInterfaceFingerprint(ISplSwUnit swUnit);
        IEnumerable<IFingerprintInfo> BuildUnitFingerprints(ISplSwUnit swUnit, Siemens.Welrator.PlcLanguages.BlockLogic.IHwcnMethodFacade hwcnMethodFacade);
        /// <summary>
        /// Needs the RID service and a hasUnits flag in addition to the element and its usage info.
        /// </summary>
        VelvoTroSystemBlock BuildPlcSystemBlock(ICoreObject systemElement, ISystemBlockUsageInfo usageInfo, IRidService ridService, bool hasUnits);
        /// <summary>
        /// Named value types are built from a declaration together with a controller target core
        /// object.
        /// </summary>
        VelvoTroSystemNamedValueType BuildPlcSystemNamedValueType(INamedValueTypeDeclaration namedValueTypeDeclaration, 
            ISystemNamedValueTypeUsageInfo snvtUsageInfo, ICoreObject controllerTarget);
        VelvoTroSystemConstant BuildPlcSystemConstant(IBLTag systemTag, ISystemConstantUsageInfo usageInfo);
        /// <summary>
        /// Takes the IBlockInformationProvider, whose block-number lookup is available to fill the
        /// block info.
        /// </summary>
        VelvoTroUnitBlockInfo BuildPlcUnitBlockInfo(ISplSwUnit unit, IBlockInformationProvider blockInformationProvider);
    }
}

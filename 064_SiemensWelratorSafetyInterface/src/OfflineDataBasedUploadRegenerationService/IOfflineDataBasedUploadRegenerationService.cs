/*
 * Regenerates hardware-dependent data for an F-CPU from per-block interface signatures, the
 * overall functional signature and an online FCC configuration value, and resolves UDTs and tags
 * from identifiers.
 */
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.OfflineDataBasedUploadRegenerationService
{
    public interface IOfflineDataBasedUploadRegenerationService
    {
      bool RegenerateHardwareDependantDataFor(IDictionary<IFBlock, uint> allFBlocksWithInterfaceSignature, IFCpu fCpu, uint overallFunctionalSignature, IFailsafeProgramInfo programInfo, uint onlineFccConfig, IStorageTransferStorage storageTransferStorage);
      bool FinalizeGlobalDependantFor(IFCpu fCpu);
      ICoreObject GetUdtFromIdent(ISimpleAccess iecplIdent);
      /// <summary>
      /// Lang. resolves through the enclosing Siemens.Welrator namespace to the DOLInternal ident
      /// type, not the imported DOLExternal one.
      /// </summary>
      IBLTag GetBlTag(Lang.IdentManager.DOLInternal.Ident.IGlobalConstant globalConstant);
    }
}

/*
 * Declares the hardware-based part of regenerating an uploaded failsafe program. Regenerate works
 * from an F-CPU, its F-blocks keyed to interface signatures, module model lifecycle, transfer
 * storage, program info, a restoring used-objects collector and upload signature support, and
 * returns a success flag. The remaining calls resolve tags for identifier accesses and global
 * constants and clear the tags that depend on globals.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Safety.Common.FEngineDlc;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.OfflineDataBasedUploadRegenerationService
{
    /// <summary>
    /// Very special task, which should be separated from FlxEngineDrv at reactivating the old nondynamics mode
    /// (current FlxEngineDrv dependecies: FLxDriverConfig objects and flxEngines)
    /// </summary>
	internal interface IHardwareBasedUploadRegenerator
    {
        bool Regenerate(IFCpu fCpu, IDictionary<IFBlock, uint> allFBlocksWithInterfaceSignature,
            IModuleModelLifecycle moduleModelLifecycle, IStorageTransferStorage storageTransferStorage,
            IFailsafeProgramInfo programInfo, IRestoringUsedObjectsCollector restoringUsedObjectsCollector,
            IUploadSignatureSupport signatureSupport);
        ICoreObject GetUdtTagFromIdent(ISimpleAccess iecplIdent);
        IBLTag GetBlTag(IGlobalConstant globalConstant);
        void ClearGlobalDependantTags();
	}
}

/*
 * Rebuilds hardware-dependent safety data and signatures of an F-CPU from offline data after an
 * upload. RegenerateHardwareDependantDataFor checks its inputs, runs Regenerate and always calls
 * ResetData afterwards, which clears global-dependant tags and, on failure or exception, resets
 * the signatures. Regenerate runs the hardware regenerator first and the signature regenerator
 * only if that succeeds, and both share one upload signature support and one used-object
 * collector. Collaborators are resolved from registrations made in OnPostAttach, and the UDT, tag
 * and finalize queries work on the regenerator instances stored most recently.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.HwConfiguration.Hwcn.DOL;
using Siemens.Welrator.Lang.CompileInterface;
using Siemens.Welrator.Lang.CrossReference;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Platform.Model;
using Siemens.Welrator.Safety.Common.FEngineDlc;
using Siemens.Welrator.Safety.Common.OfflineDataBasedUploadRegeneration.Factory;
using Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener;
using Siemens.Welrator.Safety.Core.Environment;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Cpu;
using Siemens.Welrator.Safety.Interface.OfflineDataBasedUploadRegenerationService;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Telemetry;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;
using Siemens.Welrator.Safety.Tia.Common.IProject;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.OfflineDataBasedUploadRegenerationService
{
  [LifeHandlingClass(LifeHandlingClassAttribute.LifeHandlingClassSYSTEM)]
  public class OfflineDataBasedUploadRegenerationService : AbstractDlc,
    IOfflineDataBasedUploadRegenerationService
  {
    #region Private Fields
    private IHardwareBasedUploadRegenerator m_HardwareBasedUploadRegenerator;
    private IOfflineBasedUploadSignatureRegenerator m_SignatureRegenerator;
    #endregion
    #region Private Properties
    private bool IsFPluginInstalled
    {
      get
      {
        // True only when the resolved setting is the dispatch type and reports the plug-in as
        // installed. Any other setting type counts as not installed.
        return Resolve<IFailsafeDevSetting>() is IFailsafeDevSettingDispatch && (Resolve<IFailsafeDevSetting>() as IFailsafeDevSettingDispatch).IsFPlugInInstalled;
      }
    }
    private ITreeBuilder TreeBuilder
    {
      get
      {
        return Resolve<ITreeBuilder>();
      }
    }
    private IFCpuSigning FCpuSigning
    {
      get
      {
        return Resolve<IFCpuSigning>();
      }
    }
    private IFailsafeSignatureService SignatureService
    {
      get
      {
        return Resolve<IFailsafeSignatureService>();
      }
    }
    private IFailsafeStartupChangeListener ChangeListener
    {
      get
      {
        return Resolve<IFailsafeStartupChangeListener>();
      }
    }
    private IOverallSignatureEvent OverallSignatureEvent
    {
      get
      {
        // Null when the change listener does not also implement IOverallSignatureEvent.
        return ChangeListener as IOverallSignatureEvent;
      }
    }
    private IChangeListenerBlFactory ChangeListenerBlFactory
    {
      get
      {
        return Resolve<IChangeListenerBlFactory>();
      }
    }
    private ICoverRegeneratorFactory CoverRegeneratorFactory
    {
      get
      {
        return Resolve<ICoverRegeneratorFactory>();
      }
    }
    private IOfflineBasedUploadSignatureRegenerator SignatureRegenerator
    {
      get
      {
        // Each read builds a new regenerator and stores it in the field, so the field holds the
        // instance from the most recent read.
        return m_SignatureRegenerator = CreateOfflineBasedUploadSignatureRegenerator();
      }
    }
    private IHardwareBasedUploadRegenerator HardwareBasedUploadRegenerator
    {
      get
      {
        // As with SignatureRegenerator, each read creates a fresh instance and remembers it in the
        // field for GetUdtFromIdent and GetBlTag.
        return m_HardwareBasedUploadRegenerator = CreateHardwareBasedUploadRegenerator();
      }
    }
    #endregion
    #region Constructors
    private OfflineDataBasedUploadRegenerationService()
    {
    }
    #endregion
    #region Public Methods
    public ICoreObject GetUdtFromIdent(ISimpleAccess iecplIdent)
    {
      if (iecplIdent == null)
      {
        throw new ArgumentNullException(nameof (iecplIdent));
      }
      // Returns null until a regeneration has read HardwareBasedUploadRegenerator and stored an
      // instance.
      return m_HardwareBasedUploadRegenerator?.GetUdtTagFromIdent(iecplIdent);
    }

    public IBLTag GetBlTag(IGlobalConstant globalConstant)
    {
      if (globalConstant == null)
      {
        throw new ArgumentNullException(nameof (globalConstant));
      }
      // Also returns null before any hardware regenerator has been stored.
      return m_HardwareBasedUploadRegenerator?.GetBlTag(globalConstant);
    }
    public bool FinalizeGlobalDependantFor(IFCpu fCpu)
    {
      if (fCpu == null)
      {
        throw new ArgumentNullException(nameof (fCpu));
      }
      // Uses whichever signature regenerator was stored last. Regenerate stores one after a
      // successful hardware step, and ResetData stores one after a failed run.
      return m_SignatureRegenerator.FinalizeFor(fCpu);
    }

    public bool RegenerateHardwareDependantDataFor(IDictionary<IFBlock, uint> allFBlocksWithInterfaceSignature,
                                                   IFCpu fCpu,
                                                   uint overallFunctionalSignature,
                                                   IFailsafeProgramInfo programInfo,
                                                   uint onlineFccConfig,
                                                   IStorageTransferStorage storageTransferStorage)
    {
      // storageTransferStorage is not checked and is passed on as given.
      if (allFBlocksWithInterfaceSignature == null)
      {
        throw new ArgumentNullException(nameof (allFBlocksWithInterfaceSignature));
      }
      if (fCpu == null)
      {
        throw new ArgumentNullException(nameof (fCpu));
      }
      if (programInfo == null)
      {
        throw new ArgumentNullException(nameof (programInfo));
      }
      // Stays false if Regenerate throws, so the finally block resets signatures before the
      // exception propagates.
      bool succeeded = false;
      try
      {
        // Each call creates a new collector of restored F-objects and passes it to both
        // regeneration steps.
        succeeded = Regenerate(allFBlocksWithInterfaceSignature, fCpu, overallFunctionalSignature, programInfo, onlineFccConfig, storageTransferStorage, Resolve<IChangeListenerBlFactory>().CreateRestoringUsedFObjectsCollector(fCpu));
      }
      finally
      {
        // Runs on success, failure and exception alike, so the global-dependant tag clean-up
        // happens however the call ends.
        ResetData(fCpu, succeeded);
      }
      return succeeded;
    }
    #endregion
    #region Private Methods
    private bool Regenerate(IDictionary<IFBlock, uint> allFBlocksWithInterfaceSignature,
                            IFCpu fCpu,
                            uint overallFunctionalSignature,
                            IFailsafeProgramInfo programInfo,
                            uint onlineFccConfig,
                            IStorageTransferStorage storageTransferStorage,
                            IRestoringUsedObjectsCollector restoringUsedObjectsCollector)
    {
      // The flag is set before any step and ResetData does not clear it, so it remains true even
      // when regeneration fails.
      fCpu.IsCreatedByConsistentUpload = true;
      // Created once per run so that the hardware and signature steps use the same support object,
      // either the plug-in one or the default.
      IUploadSignatureSupport uploadSignatureSupport = CreateUploadSignatureSupport();
      IModuleModelLifecycle moduleModelLifecycle = Resolve<IFEngineDlcFactory>().CreateModuleModelLifecycle(fCpu, PeripheryUpdateType.Startup);
      // The && short-circuits: if hardware regeneration returns false, UpdateSignatues is not
      // called and SignatureRegenerator is not read. The run then returns false and leaves the
      // signatures to ResetData.
      return HardwareBasedUploadRegenerator.Regenerate(fCpu, allFBlocksWithInterfaceSignature, moduleModelLifecycle, storageTransferStorage, programInfo, restoringUsedObjectsCollector, uploadSignatureSupport) && SignatureRegenerator.UpdateSignatues(fCpu, overallFunctionalSignature, onlineFccConfig, allFBlocksWithInterfaceSignature, programInfo, uploadSignatureSupport, restoringUsedObjectsCollector);
    }
    private void ResetData(IFCpu fCpu, bool succeeded)
    {
      HardwareBasedUploadRegenerator.ClearGlobalDependantTags();
      if (succeeded)
        return;
      SignatureRegenerator.ResetSignatures(fCpu);
    }
    private HardwareBasedUploadRegenerator CreateHardwareBasedUploadRegenerator()
    {
      return new HardwareBasedUploadRegenerator(CoverRegeneratorFactory, FCpuSigning);
    }
    private OfflineBasedUploadSignatureRegenerator CreateOfflineBasedUploadSignatureRegenerator()
    {
      return new OfflineBasedUploadSignatureRegenerator(ChangeListener, SignatureService, ChangeListenerBlFactory, OverallSignatureEvent, TreeBuilder, FCpuSigning);
    }
    private void RegisterDevSupportSettingIfPossible()
    {
      // Without the plug-in nothing is registered, and CreateUploadSignatureSupport uses the
      // default class instead of resolving.
      if (!IsFPluginInstalled)
        return;
      Register<IUploadSignatureSupport>(Dlcs.UploadSignatureDevSupport);
    }
    private IUploadSignatureSupport CreateUploadSignatureSupport()
    {
      if (!IsFPluginInstalled)
      {
        return new UploadSignatureSupport();
      }
      IUploadSignatureSupport uploadSignatureSupport = Resolve<IUploadSignatureSupport>();
      // With the plug-in installed the registered support is required, and a null resolution is
      // treated as an invalid state rather than a reason to fall back.
      if (uploadSignatureSupport == null)
        throw new InvalidOperationException();
      return uploadSignatureSupport;
    }
    #endregion
    protected override void OnPostAttach()
    {
      Register<IFCpuSigning>("Siemens.Welrator.Hwcn.FHwcn.FEngineItf.FCpuInfo");
      Register<ITreeBuilder>(Dlcs.TreeBuilderService);
      // This must be registered before RegisterDevSupportSettingIfPossible runs, because
      // IsFPluginInstalled resolves it to decide whether to register the dev support.
      Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
      Register<IFailsafeStartupChangeListener>(Dlcs.ConsistencyCheckService);
      Register<IFailsafeSignatureService>(Dlcs.FailsafeSignatureService);
      Register<IFEngineDlcFactory, FEngineDlcFactory>();
      Register<IChangeListenerBlFactory, ChangeListenerBlFactory>();
      Register<ICoverRegeneratorFactory, CoverRegeneratorFactory>();
      RegisterDevSupportSettingIfPossible();
    }
  }
}

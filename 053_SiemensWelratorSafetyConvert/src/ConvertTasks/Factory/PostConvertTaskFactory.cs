/*
 * Builds the ordered task lists that upgrade a failsafe model from an older source version,
 * registering one list creator per version under the ModelUpgrade phase. The constructor
 * null-checks the services and shared collections it receives, and the creator methods hand those
 * same instances to the tasks they yield. Each creator is an iterator, so task objects are only
 * built when the base class enumerates a sequence, and every enumeration builds a new set. The
 * lists share one pattern: they fix library block identity and links, upgrade package containers,
 * recalculate signatures, compensate the file signature between builder versions, and end by
 * resetting hardware compile state and then the overall signature.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Automation.Umac.BL.ProjectProtection;
using Siemens.Automation.Umac.BL.ProjectUpgrade.ToVersion15_1;
using Siemens.Welrator.HwConfiguration.Basics.Services.ChangeObserver;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Common.OfflineDataBasedUploadRegeneration.Factory;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories;
using Siemens.Welrator.Safety.Convert.Interfaces;
using Siemens.Welrator.Safety.Convert.ConvertTasks.DataConvert;
using Siemens.Welrator.Safety.Convert.ConvertTasks.PostConvert;
using Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Tia.BlockLogic.FBlockIdentityStorage;
using System;
using System.Collections.Generic;


#nullable enable

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.Factory;

/// <summary>
/// Manages converttasks including properties, dependencies and order
/// </summary>
internal class PostConvertTaskFactory : BaseConvertTaskFactory
{
    /// <summary>
    /// The Failsafe ReleaseManagementService.
    /// </summary>
    private readonly IFailsafeReleaseManagementService m_FailsafeReleaseManagementService;

    /// <summary>
    /// Handed to every UpdateDriverLinks task that this factory yields.
    /// </summary>
    private readonly ICoverRegeneratorFactory m_CoverRegeneratorFactory;

    /// <summary>
    /// Each UpdateGctxBlockLinks task yielded here receives this same list reference, because the
    /// factory makes no copy of it.
    /// </summary>
    private readonly IList<LibBlockGctxRelation> m_GctxRelationStorage;

    /// <summary>
    /// Combined with CoreContext to build the UpdateLibBlocksIdentityInGlobalLibrary task that
    /// opens every list.
    /// </summary>
    private readonly IFBlockCreationHandler m_BlockCreationHandler;
    /// <summary>
    /// This field and the KopFup factory are used only by UpdateUsedObjectsTask, which appears only
    /// in the V14 list.
    /// </summary>
    private readonly IChangeListenerBlFactory m_ChangeListenerBlFactory;
    private readonly IKopFupBlFactory m_KopFupBlFactory;
    private readonly ILibraryVersionService m_LibraryVersionService;
    /// <summary>
    /// Used directly by RecalculateSignature and the compensation tasks. The external reference
    /// task gets it cast to IPlainFunctionalSignatureService.
    /// </summary>
    private readonly IFailsafeSignatureService m_FailsafeSignatureService;
    /// <summary>
    /// Only the V14 list uses this, to create the folder repair object for
    /// RemoveWrongSystemFolders.
    /// </summary>
    private readonly IInterfaceCommonFactory m_InterfaceCommonFactory;
    /// <summary>
    /// Maps string keys to sets of strings. The factory passes it unchanged to
    /// UpdateUsedInFProgramFlagForLibraryBlocks.
    /// </summary>
    private readonly IDictionary<string, HashSet<string>> m_LibraryBlocksUsedInFProgram;
    /// <summary>
    /// This field and the UMAC convert state are consumed only by UpdateUmacWithFPasswordTask, so
    /// the V14 list never touches them.
    /// </summary>
    private readonly IProjectProtectionService m_ProjectProtectionService;
    private readonly IUmacConvertState m_UmacConvertState;
    /// <summary>
    /// This field and the hardware change observer feed ResetHwccAndMakeHwCompileNecessaryTask,
    /// which every list yields second to last.
    /// </summary>
    private readonly IFCpuSigning m_FCpuSigning;
    private readonly IHwcnChangeObserver m_HwcnChangeObserver;

    /// <summary>
    /// Takes every collaborator the task lists need and passes coreContext on to the base class.
    /// </summary>
    public PostConvertTaskFactory(
        ICoreContext coreContext,
        IFailsafeReleaseManagementService failsafeReleaseManagementService,
        ICoverRegeneratorFactory coverRegeneratorFactory,
        IList<LibBlockGctxRelation> gctxRelationStorage,
        IFBlockCreationHandler blockCreationHandler,
        IChangeListenerBlFactory changeListenerBlFactory,
        IKopFupBlFactory kopFupBlFactory,
        ILibraryVersionService libraryVersionService,
        IFailsafeSignatureService failsafeSignatureService,
        IInterfaceCommonFactory interfaceCommonFactory,
        IDictionary<string, HashSet<string>> libraryBlocksUsedInFProgram,
        IProjectProtectionService projectProtectionService,
        IUmacConvertState umacConvertState,
        IFCpuSigning fCpuSigning,
        IHwcnChangeObserver hwcnChangeObserver)
        : base(coreContext)
    {
        // Each argument is checked here rather than when tasks are created, so a missing service
        // fails at construction instead of partway through enumerating a task list during
        // conversion.
        m_FailsafeReleaseManagementService = failsafeReleaseManagementService ?? throw new ArgumentNullException(nameof(failsafeReleaseManagementService));
        m_CoverRegeneratorFactory = coverRegeneratorFactory ?? throw new ArgumentNullException(nameof(coverRegeneratorFactory));
        m_GctxRelationStorage = gctxRelationStorage ?? throw new ArgumentNullException(nameof(gctxRelationStorage));
        m_BlockCreationHandler = blockCreationHandler ?? throw new ArgumentNullException(nameof(blockCreationHandler));
        m_ChangeListenerBlFactory = changeListenerBlFactory ?? throw new ArgumentNullException(nameof(changeListenerBlFactory));
        m_KopFupBlFactory = kopFupBlFactory ?? throw new ArgumentNullException(nameof(kopFupBlFactory));
        m_LibraryVersionService = libraryVersionService ?? throw new ArgumentNullException(nameof(libraryVersionService));
        m_FailsafeSignatureService = failsafeSignatureService ?? throw new ArgumentNullException(nameof(failsafeSignatureService));
        m_InterfaceCommonFactory = interfaceCommonFactory ?? throw new ArgumentNullException(nameof(interfaceCommonFactory));
        m_LibraryBlocksUsedInFProgram = libraryBlocksUsedInFProgram ?? throw new ArgumentNullException(nameof(libraryBlocksUsedInFProgram));
        m_ProjectProtectionService = projectProtectionService ?? throw new ArgumentNullException(nameof(projectProtectionService));
        m_UmacConvertState = umacConvertState ?? throw new ArgumentNullException(nameof(umacConvertState));
        m_FCpuSigning = fCpuSigning ?? throw new ArgumentNullException(nameof(fCpuSigning));
        m_HwcnChangeObserver = hwcnChangeObserver ?? throw new ArgumentNullException(nameof(hwcnChangeObserver));
    }

    /// <inheritdoc />
    protected override void InitTaskCreators()
    {
        // All eight registrations use the ModelUpgrade phase, so this factory supplies no creators
        // for any other phase.
        AddTaskCreator(
            ConvertPhase.ModelUpgrade,
            ConvertFromVersion.V14SPx,
            GetModelUpgradeV14Tasks);
        // V15 and V15_1 are mapped to the same creator, so both source versions get an identical
        // task list.
        AddTaskCreator(
            ConvertPhase.ModelUpgrade,
            ConvertFromVersion.V15,
            GetModelUpgradeV15AndV15_1Tasks);
        AddTaskCreator(
            ConvertPhase.ModelUpgrade,
            ConvertFromVersion.V15_1,
            GetModelUpgradeV15AndV15_1Tasks);
        // GetModelUpgradeV16Tasks only delegates to the V15 creator, so V16 also gets the V15
        // list.
        AddTaskCreator(
           ConvertPhase.ModelUpgrade,
           ConvertFromVersion.V16,
           GetModelUpgradeV16Tasks);
        // V17 gets its own creator, which differs from the V15 list in the compensation source
        // version and in omitting the FOB compile signature reset.
        AddTaskCreator(
            ConvertPhase.ModelUpgrade,
            ConvertFromVersion.V17,
            GetModelUpgradeV17Tasks);
        // The V18 creator yields the same tasks as the V17 creator, with the same arguments.
        AddTaskCreator(
            ConvertPhase.ModelUpgrade,
            ConvertFromVersion.V18Spx,
            GetModelUpgradeV18Tasks);
        // V19 reuses the V18 list through a delegating method.
        AddTaskCreator(
            ConvertPhase.ModelUpgrade,
            ConvertFromVersion.V19,
            GetModelUpgradeV19Tasks);
        // V20 differs from V18 only in the source builder version used for signature compensation.
        AddTaskCreator(
            ConvertPhase.ModelUpgrade,
            ConvertFromVersion.V20,
            GetModelUpgradeV20Tasks);
    }

    /// <inheritdoc />
    public override IConvertContext GetConvertContext(IUnspecificCpu cpu,IConvertInfo convertInfo)
        => new MainConvertContext(cpu, convertInfo);

    /// <summary>
    /// This is the only list that yields the package container upgrade second,
    /// UpdateUsedObjectsTask, RemoveWrongSystemFolders, and no UMAC or failsafe tag revalidation
    /// tasks.
    /// </summary>
    private IEnumerable<IConvertTask> GetModelUpgradeV14Tasks()
    {
        yield return new UpdateLibBlocksIdentityInGlobalLibrary(
            CoreContext,
            m_BlockCreationHandler);
        // In later lists this task follows the control, driver and Gctx link updates. Here it
        // comes right after the library identity update.
        yield return new UpgradePackageContainerConvertTask(m_FailsafeReleaseManagementService);
        yield return new UpdateUsedInFProgramFlagForLibraryBlocks(m_LibraryBlocksUsedInFProgram);

        //This should be after all block types are set which are converted earlier
        yield return new GlobalFioStatusBlockSubtypeConverter();
        // In this list the link updates follow GlobalFioStatusBlockSubtypeConverter. In the other
        // lists they come before the package container upgrade and the subtype conversion.
        yield return new UpdateControlBlockLinks();
        yield return new UpdateDriverLinks(m_CoverRegeneratorFactory);
        yield return new UpdateGctxBlockLinks(m_GctxRelationStorage);
        // Built from the change listener and KopFup factories, and yielded only in this list.
        yield return new UpdateUsedObjectsTask(m_ChangeListenerBlFactory, m_KopFupBlFactory);
        yield return new UpdateLastUpdatedTimeStamp(m_LibraryVersionService);
        yield return new UpdateMissingFBlockInfoTask();
        // Yielded before the external reference signature update and the version compensation,
        // which come later in the same sequence.
        yield return new RecalculateSignature(m_FailsafeSignatureService);
        // CreateFolderRepair is called at the moment enumeration reaches this point, so each
        // enumeration of the V14 list calls it again.
        yield return new RemoveWrongSystemFolders(m_InterfaceCommonFactory.CreateFolderRepair());
        // Updated OLL has to be checked explicitly as ControlSignatures from library may have changed when DB created in order to determine FBuilderVersion.
        yield return new UpdateExternalReferenceSignatureTask((IPlainFunctionalSignatureService)m_FailsafeSignatureService);
        // Only the file signature is compensated from builder version 664 to the V20 version. The
        // two true flags verify the recalculated old signature against the stored one and reset the
        // overall signature afterwards, as the named arguments in the later lists say.
        yield return new FunctionalSignatureVersionChangeCompensationTask(
              m_FailsafeSignatureService,
              new FunctionalSignatureVersionChangeCompensationTask.SignatureChangeCompensationDescription(
                  FunctionalSignatureVersion.V_FBuilder_664,
                  FunctionalSignatureVersion.V_FBuilder_669__V20,
                  new[]
                  {
                        FunctionalSignatureType.FileSignature
                  },
                  true,
                  true)
              );

        // Yielded only by the V14 and V15 creators. The V17, V18 and V20 lists do not yield it.
        yield return new ResetFobCompileSignatureIfFlexiFLinkUsedTask();
        yield return new ResetHwccAndMakeHwCompileNecessaryTask(m_FCpuSigning,m_HwcnChangeObserver);
        // Every list ends with this task, after the hardware compile state has been reset.
        yield return new ResetOverallSignatureTask();
    }

    /// <summary>
    /// Serves V15, V15_1 and, through delegation, V16.
    /// </summary>
    private IEnumerable<IConvertTask> GetModelUpgradeV15AndV15_1Tasks()
    {
        yield return new UpdateLibBlocksIdentityInGlobalLibrary(
            CoreContext,
            m_BlockCreationHandler);
        yield return new UpdateUsedInFProgramFlagForLibraryBlocks(m_LibraryBlocksUsedInFProgram);
        yield return new UpdateControlBlockLinks();
        yield return new UpdateDriverLinks(m_CoverRegeneratorFactory);
        yield return new UpdateGctxBlockLinks(m_GctxRelationStorage);

        //dependency to UpgradePackageContainerConvertTask as library blocks are recreated
        yield return new UpgradePackageContainerConvertTask(m_FailsafeReleaseManagementService);
        //This should be after all block types are set which are converted earlier
        yield return new GlobalFioStatusBlockSubtypeConverter();
        yield return new UpdateLastUpdatedTimeStamp(m_LibraryVersionService);
        yield return new UpdateMissingFBlockInfoTask();
        yield return new RecalculateSignature(m_FailsafeSignatureService);
        // This is the first list that yields the UMAC F-password update. It passes true as the
        // third argument, as every later list does.
        yield return new UpdateUmacWithFPasswordTask(
            m_ProjectProtectionService,
            m_UmacConvertState,
            true);
        // The explicit cast requires the signature service to also implement
        // IPlainFunctionalSignatureService. Otherwise InvalidCastException is thrown when
        // enumeration reaches this line.
        yield return new UpdateExternalReferenceSignatureTask((IPlainFunctionalSignatureService)m_FailsafeSignatureService);
        // Failsafe tag revalidation is yielded by every list except V14's.
        yield return new FailsafeTagsRevalidationTask();
        // Compensates only the file signature from builder version 664 to the V20 version, with
        // the same positional flags as the V14 list.
        yield return new FunctionalSignatureVersionChangeCompensationTask(
            m_FailsafeSignatureService,
            new FunctionalSignatureVersionChangeCompensationTask.SignatureChangeCompensationDescription(
                FunctionalSignatureVersion.V_FBuilder_664,
                FunctionalSignatureVersion.V_FBuilder_669__V20,
                new[]
                {
                    FunctionalSignatureType.FileSignature
                },
                true,
                true)
            );
        // This is the last list that yields the FOB compile signature reset.
        yield return new ResetFobCompileSignatureIfFlexiFLinkUsedTask();
        // Comes after the signature compensation and before the overall signature reset, the same
        // order as in every other list.
        yield return new ResetHwccAndMakeHwCompileNecessaryTask(m_FCpuSigning, m_HwcnChangeObserver);
        yield return new ResetOverallSignatureTask();
    }

    /// <summary>
    /// Returns the V15 iterator itself, so V16 and V15 yield identical tasks.
    /// </summary>
    private IEnumerable<IConvertTask> GetModelUpgradeV16Tasks() => GetModelUpgradeV15AndV15_1Tasks();

    /// <summary>
    /// Yields the V15 list's tasks in the same order, except that it compensates from the 669__V15
    /// builder version and drops the FOB compile signature reset.
    /// </summary>
    private IEnumerable<IConvertTask> GetModelUpgradeV17Tasks()
    {
        yield return new UpdateLibBlocksIdentityInGlobalLibrary(
            CoreContext,
            m_BlockCreationHandler);
        yield return new UpdateUsedInFProgramFlagForLibraryBlocks(m_LibraryBlocksUsedInFProgram);
        //Due to changes in library E9 database structure is different...
        yield return new UpdateControlBlockLinks();
        yield return new UpdateDriverLinks(m_CoverRegeneratorFactory);
        yield return new UpdateGctxBlockLinks(m_GctxRelationStorage);

        //dependency to UpgradePackageContainerConvertTask as library blocks are recreated
        yield return new UpgradePackageContainerConvertTask(m_FailsafeReleaseManagementService);
        //This should be after all block types are set which are converted earlier
        yield return new GlobalFioStatusBlockSubtypeConverter();
        yield return new UpdateLastUpdatedTimeStamp(m_LibraryVersionService);
        yield return new UpdateMissingFBlockInfoTask();
        yield return new RecalculateSignature(m_FailsafeSignatureService);
        yield return new UpdateUmacWithFPasswordTask(m_ProjectProtectionService, m_UmacConvertState, true);
        yield return new UpdateExternalReferenceSignatureTask((IPlainFunctionalSignatureService)m_FailsafeSignatureService);
        yield return new FailsafeTagsRevalidationTask();
        // With source 669__V15 and target 669__V20, a V17 project's file signature is compensated
        // across that builder-version pair. The stored signature is checked and the overall
        // signature is reset afterwards.
        yield return new FunctionalSignatureVersionChangeCompensationTask(m_FailsafeSignatureService,
                       new FunctionalSignatureVersionChangeCompensationTask.SignatureChangeCompensationDescription( //Crossversion
                           FunctionalSignatureVersion.V_FBuilder_669__V15,
                           FunctionalSignatureVersion.V_FBuilder_669__V20,
                           new[]
                           {
                              FunctionalSignatureType.FileSignature
                           },
                           verifyMatchOfNewlyCalculatedOldSignatureWithBlockStoredOne: true,
                           resetOverallSignatureAfterCompensation: true)
                       );
        // With no FOB compile reset in this list, the hardware compile reset follows the
        // compensation directly.
        yield return new ResetHwccAndMakeHwCompileNecessaryTask(m_FCpuSigning, m_HwcnChangeObserver);
        yield return new ResetOverallSignatureTask();
    }

    /// <summary>
    /// Identical to the V17 list, including the 669__V15 compensation source, so V17, V18 and V19
    /// projects all get the same sequence.
    /// </summary>
    private IEnumerable<IConvertTask> GetModelUpgradeV18Tasks()
    {
        yield return new UpdateLibBlocksIdentityInGlobalLibrary(
            CoreContext,
            m_BlockCreationHandler);
        yield return new UpdateUsedInFProgramFlagForLibraryBlocks(m_LibraryBlocksUsedInFProgram);
        //Due to changes in library E9 database structure is different...
        yield return new UpdateControlBlockLinks();
        yield return new UpdateDriverLinks(m_CoverRegeneratorFactory);
        yield return new UpdateGctxBlockLinks(m_GctxRelationStorage);

        //dependency to UpgradePackageContainerConvertTask as library blocks are recreated
        yield return new UpgradePackageContainerConvertTask(m_FailsafeReleaseManagementService);
        //This should be after all block types are set which are converted earlier
        yield return new GlobalFioStatusBlockSubtypeConverter();
        yield return new UpdateLastUpdatedTimeStamp(m_LibraryVersionService);
        yield return new UpdateMissingFBlockInfoTask();
        yield return new RecalculateSignature(m_FailsafeSignatureService);
        yield return new UpdateUmacWithFPasswordTask(m_ProjectProtectionService, m_UmacConvertState, true);
        yield return new UpdateExternalReferenceSignatureTask((IPlainFunctionalSignatureService)m_FailsafeSignatureService);
        yield return new FailsafeTagsRevalidationTask();
        // The source version stays 669__V15 here, the same pair used for V17.
        yield return new FunctionalSignatureVersionChangeCompensationTask(
            m_FailsafeSignatureService,
            new FunctionalSignatureVersionChangeCompensationTask.SignatureChangeCompensationDescription( //Crossversion
                FunctionalSignatureVersion.V_FBuilder_669__V15,
                FunctionalSignatureVersion.V_FBuilder_669__V20,
                new[]
                {
                    FunctionalSignatureType.FileSignature
                },
                verifyMatchOfNewlyCalculatedOldSignatureWithBlockStoredOne: true,
                resetOverallSignatureAfterCompensation: true)
            );
        // The hardware compile reset again directly follows the compensation, as in the V17 list.
        yield return new ResetHwccAndMakeHwCompileNecessaryTask(m_FCpuSigning, m_HwcnChangeObserver);
        yield return new ResetOverallSignatureTask();
    }

    /// <summary>
    /// V19 has no creator of its own and yields exactly the V18 tasks.
    /// </summary>
    private IEnumerable<IConvertTask> GetModelUpgradeV19Tasks() => GetModelUpgradeV18Tasks();

    /// <summary>
    /// Same order and tasks as the V18 list. Only the compensation source version changes.
    /// </summary>
    private IEnumerable<IConvertTask> GetModelUpgradeV20Tasks()
    {
        yield return new UpdateLibBlocksIdentityInGlobalLibrary(
            CoreContext,
            m_BlockCreationHandler);
        yield return new UpdateUsedInFProgramFlagForLibraryBlocks(m_LibraryBlocksUsedInFProgram);
        //Due to changes in library E9 database structure is different...
        yield return new UpdateControlBlockLinks();
        yield return new UpdateDriverLinks(m_CoverRegeneratorFactory);
        yield return new UpdateGctxBlockLinks(m_GctxRelationStorage);

        //dependency to UpgradePackageContainerConvertTask as library blocks are recreated
        yield return new UpgradePackageContainerConvertTask(m_FailsafeReleaseManagementService);
        //This should be after all block types are set which are converted earlier
        yield return new GlobalFioStatusBlockSubtypeConverter();
        yield return new UpdateLastUpdatedTimeStamp(m_LibraryVersionService);
        yield return new UpdateMissingFBlockInfoTask();
        yield return new RecalculateSignature(m_FailsafeSignatureService);
        yield return new UpdateUmacWithFPasswordTask(m_ProjectProtectionService, m_UmacConvertState, true);
        yield return new UpdateExternalReferenceSignatureTask((IPlainFunctionalSignatureService)m_FailsafeSignatureService);
        yield return new FailsafeTagsRevalidationTask();
        // Compensates from 669__V18 to 669__V20, the only source version not used by any earlier
        // list.
        yield return new FunctionalSignatureVersionChangeCompensationTask(
            m_FailsafeSignatureService, 
            new FunctionalSignatureVersionChangeCompensationTask.SignatureChangeCompensationDescription( //Crossversion
                FunctionalSignatureVersion.V_FBuilder_669__V18,
                FunctionalSignatureVersion.V_FBuilder_669__V20,
                new[]
                {
                    FunctionalSignatureType.FileSignature
                },
                verifyMatchOfNewlyCalculatedOldSignatureWithBlockStoredOne: true,
                resetOverallSignatureAfterCompensation: true)
            );
        // Keeps the shared ending: the hardware compile reset first, then the overall signature
        // reset.
        yield return new ResetHwccAndMakeHwCompileNecessaryTask(m_FCpuSigning, m_HwcnChangeObserver);
        // The overall signature reset is the final task in every sequence this factory yields.
        yield return new ResetOverallSignatureTask();
    }

}

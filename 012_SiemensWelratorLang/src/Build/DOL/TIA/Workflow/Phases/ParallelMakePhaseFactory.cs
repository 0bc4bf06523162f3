/*
 * Builds the phase objects for a parallel make: data collection, environment preparation, object
 * preparation with interface compile, body compile and post compile. Four dependencies are
 * injected once and handed to the phases that need them. Compilation services, the scheduler and
 * the domain repositories are instead resolved from the working context's DlcResolver on each
 * call. Data collection differs from the others because it runs at once and returns the filled
 * block container rather than a phase object. Nothing here enforces the order in which the phases
 * are created or run.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Compile;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection.Dependencies;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection.Detection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Sequencing;
using Siemens.Welrator.Lang.Build.DOL.TIA.Workflow.Config;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Platform.DOLInternal.Tasks;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.SwTarget;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Workflow.Phases;

internal class ParallelMakePhaseFactory : IParallelMakePhaseFactory
{
    /// <summary>
    /// Shared by the environment preparation, object preparation and post compile phases, so all of
    /// them watch block changes through the same factory.
    /// </summary>
    private readonly IBlockChangedDetectorFactory m_BlockChangedDetectorFactory;
    private readonly IBlockInfoFactory m_BlockInfoFactory;
    private readonly IBlockDependencyProvider m_BlockDependencyProvider;
    private readonly IWorkingContext m_WorkingContext;

    /// <summary>
    /// Every argument is checked here, so the builder methods below can use the fields without null
    /// checks.
    /// </summary>
    public ParallelMakePhaseFactory(IBlockChangedDetectorFactory blockChangedDetectorFactory, IBlockInfoFactory blockInfoFactory, IBlockDependencyProvider blockDependencyProvider, IWorkingContext workingContext)
    {
        m_BlockChangedDetectorFactory = blockChangedDetectorFactory ?? throw new ArgumentNullException("blockChangedDetectorFactory");
        m_BlockInfoFactory = blockInfoFactory ?? throw new ArgumentNullException("blockInfoFactory");
        m_BlockDependencyProvider = blockDependencyProvider ?? throw new ArgumentNullException("blockDependencyProvider");
        m_WorkingContext = workingContext ?? throw new ArgumentNullException("workingContext");
    }

    /// <summary>
    /// Runs the collection immediately by calling CollectBlocks with the given progress, so the
    /// caller receives collected blocks, not a phase to run later; collectDependencies is passed to
    /// the collector together with the shared dependency provider.
    /// </summary>
    public IBlockContainer CreateDataCollectionPhase(bool collectDependencies, ICoreObject target, ICompileFilter compileFilter, global::Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Progress.IProgress progress, global::Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging.IParallelMakeLogger logger)
    {
        MakeDataCollector makeDataCollector = new MakeDataCollector(collectDependencies, target, compileFilter, m_BlockInfoFactory, m_BlockDependencyProvider, logger);
        return makeDataCollector.CollectBlocks(progress);
    }

    /// <summary>
    /// Takes its two pre-compile task lists from configuration, which must not be null because its
    /// properties are read without a check.
    /// </summary>
    public IEnvironmentPreparationPhase CreateEnvironmentPreparationPhase(IParallelMakeConfiguration configuration, IMakeContext makeContext)
    {
        return new EnvironmentPreparationPhase(makeContext, m_BlockChangedDetectorFactory, configuration.PreCompileGlobalEnvironmentModifyingTasks, configuration.PreCompileGlobalNonModifyingMakeTasks);
    }

    public IObjectPreparationAndInterfaceCompilePhase CreateObjectPreparationAndInterfaceCompilePhase(IParallelMakeConfiguration configuration, IMakeContext ctx)
    {
        // The interface compile phase is built first and wrapped, so every call produces a fresh
        // inner phase and a fresh Sequencer.
        return new ObjectPreparationAndInterfaceCompilePhase(CreateInterfaceCompilePhase(m_WorkingContext, ctx), m_BlockChangedDetectorFactory, configuration);
    }

    /// <summary>
    /// The services are resolved on every call rather than cached. swTargetFeatures can be null
    /// when the target has no features of either kind, and it is passed on unchanged.
    /// </summary>
    public IBodyCompilePhase CreateBodyCompilePhase(IMakeContext makeContext, ObjectId targetId)
    {
        IResolver resolver = m_WorkingContext.DlcResolver;
        ICompilationServiceFactory compilationServiceFactory = resolver.Get<ICompilationServiceFactory>();
        IBlockInterfaceEnvironmentFactory blockInterfaceEnvironmentFactory = resolver.Get<IBlockInterfaceEnvironmentFactory>();
        IScheduler scheduler = resolver.Get<IScheduler>();
        ISwTargetFeatures swTargetFeatures = GetSwTargetFeatures(m_WorkingContext, targetId);
        return new BodyCompilePhase(compilationServiceFactory, blockInterfaceEnvironmentFactory, makeContext, scheduler, swTargetFeatures);
    }

    /// <summary>
    /// Mirrors the environment preparation phase but uses the post-compile task lists from
    /// configuration.
    /// </summary>
    public IPostCompilePhase CreatePostCompilePhase(IParallelMakeConfiguration configuration, IMakeContext makeContext)
    {
        return new PostCompilePhase(makeContext, m_BlockChangedDetectorFactory, configuration.PostCompileGlobalEnvironmentModifyingTasks, configuration.PostCompileGlobalNonModifyingMakeTasks);
    }

    private IInterfaceCompilePhase CreateInterfaceCompilePhase(IWorkingContext workingContext, IMakeContext makeContext)
    {
        IResolver resolver = workingContext.DlcResolver;
        ICompilationServiceFactory compilationServiceFactory = resolver.Get<ICompilationServiceFactory>();
        // Uses the same block dependency provider as data collection.
        Sequencer sequencer = new Sequencer(m_BlockDependencyProvider);
        return new InterfaceCompilePhase(sequencer, compilationServiceFactory, makeContext);
    }

    private ISwTargetFeatures GetSwTargetFeatures(IWorkingContext workingContext, ObjectId targetId)
    {
        IResolver resolver = workingContext.DlcResolver;
        IDomainEntityIdFactory domainEntityIdFactory = resolver.Get<IDomainEntityIdFactory>();
        IDomainObjectRepository domainObjectRepository = resolver.Get<IDomainObjectRepository>();
        // The domain id is built from the working context, a fixed provider name and the target
        // id's bytes.
        DomainEntityId domainObjectId = domainEntityIdFactory.Create(workingContext, "Siemens.Simatic.Lang.SwTarget.SplSwTargetProvider", targetId.ToByteArray());
        ISplSwTargetFeatures swTargetFeatures = domainObjectRepository.TryGet<ISplSwTargetFeatures>(domainObjectId);
        ISwTargetFeatures result = null;
        // A null lookup result fails both type tests, which leaves result null. The Plus test runs
        // first, so an object implementing both interfaces is treated as Plus.
        if (swTargetFeatures is ISwTargetFeaturesPlus featuresPlus)
        {
            result = GetSwTargetFeaturesForPlusPlc(featuresPlus);
        }
        else if (swTargetFeatures is ISwTargetFeaturesClassic featuresClassic)
        {
            result = GetSwTargetFeaturesForClassicPlc(featuresClassic);
        }

        return result;
    }

    private ISwTargetFeaturesClassic GetSwTargetFeaturesForClassicPlc(ISwTargetFeaturesClassic swTargetFeatures)
    {
        // Copies four values into a new classic features object. The casts to the base
        // ISwTargetFeatures interface select the members declared there.
        ISwTargetFeaturesClassic result = new global::Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner.SwTargetFeaturesClassic(((global::Siemens.Welrator.Lang.SwTarget.DOLInternal.SwTarget.ISwTargetFeatures)swTargetFeatures).LittleEndian, ((global::Siemens.Welrator.Lang.SwTarget.DOLInternal.SwTarget.ISwTargetFeatures)swTargetFeatures).ByteBool, ((global::Siemens.Welrator.Lang.SwTarget.DOLInternal.SwTarget.ISwTargetFeatures)swTargetFeatures).OmsVersion, ((global::Siemens.Welrator.Lang.SwTarget.DOLInternal.SwTarget.ISwTargetFeatures)swTargetFeatures).IsOnlineTagTableSupported);
        return result;
    }

    private ISwTargetFeaturesPlus GetSwTargetFeaturesForPlusPlc(ISwTargetFeaturesPlus swTargetFeatures)
    {
        // Copies the same base values as the classic case plus the three Plus-only members, seven
        // values in all, in the order the SwTargetFeaturesPlus constructor takes them.
        ISwTargetFeaturesPlus result = new global::Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner.SwTargetFeaturesPlus(((global::Siemens.Welrator.Lang.SwTarget.DOLInternal.SwTarget.ISwTargetFeatures)swTargetFeatures).LittleEndian, ((global::Siemens.Welrator.Lang.SwTarget.DOLInternal.SwTarget.ISwTargetFeatures)swTargetFeatures).ByteBool, ((global::Siemens.Welrator.Lang.SwTarget.DOLInternal.SwTarget.ISwTargetFeatures)swTargetFeatures).OmsVersion, swTargetFeatures.TargetLanguageLevel, swTargetFeatures.LIDSortedConfiguredTypes, swTargetFeatures.CompactTypeInfo, ((global::Siemens.Welrator.Lang.SwTarget.DOLInternal.SwTarget.ISwTargetFeatures)swTargetFeatures).IsOnlineTagTableSupported);
        return result;
    }
}

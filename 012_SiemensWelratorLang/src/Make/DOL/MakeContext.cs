/*
 * MakeContext holds the state of one compile run for a PLC selection. The selection, logger,
 * working context, phase, start time and support flags are set once at construction; the current
 * item, second-loop flag and result change during the run. Create throws while MakeContextAccess
 * reports an active context. The constructor registers the context with the working context's make
 * service, and Dispose unregisters it. Generators are loaded lazily from factories, and Compilable
 * objects are cached per core object. Compile events go to INotifyOnCompile receivers:
 * SendCompileStartedEvent must come first, the phase events and post-compile checks follow, and
 * SendCompileFinishedEvent notifies the receivers in reverse order and ends the run.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Build.DOLInternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.Collections.Generic;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Runtime.CompilerServices;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System.Globalization;
using Siemens.Welrator.Lang.Make.DOL.Support;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using IServiceContainer = Siemens.Welrator.Lang.Toolbox.IServiceContainer;

namespace Siemens.Welrator.Lang.Make.DOL
{
    /// <summary>
    /// Sealed, and built only through the Create overloads because the constructor is private; it
    /// serves the public, internal and support make interfaces from one instance.
    /// </summary>
    internal sealed class MakeContext : ActionContextOfInterface<MakeContext, IMakeContext>, IMakeContextInternal, IMakeSupport
    {
        /// <summary>
        /// Signature of the check stored in Check4Compile: it gets an item and its ident manager
        /// and answers with a bool.
        /// </summary>
        public delegate bool Check4NeedsCompile(IIECPLObject item, IIdentManager identManager);

        private readonly MakeSelection m_Selection;
        public MakeSelection Selection => m_Selection;
        IMakeSelection IMakeContext.Selection => m_Selection;

        /// <summary>
        /// Kept as the internal logging type so SetCurrentItem can forward the current item; Log
        /// exposes the same object through the public interface.
        /// </summary>
        private readonly IMakeLoggingInternal m_Logger;
        public IMakeLogging Log => m_Logger;

        /// <summary>
        /// Read from the selection on every access rather than stored.
        /// </summary>
        public VELVOTROInfo PLC => Selection.PLC;
        /// <summary>
        /// The working context's make service, cast to IMakePrivate; the constructor sets this
        /// context as its current one and Dispose sets it back to null.
        /// </summary>
        private readonly IMakePrivate m_MakeImpl;

        #region Readonly fields

        private readonly IWorkingContext m_WorkingContext;
        private readonly IecplCompilePhase m_CompilePhase;
        private readonly DateTime m_StartTimeOfCompile;
        private readonly bool m_SimulationSupported;
        private readonly bool m_VPlcSupported;
        /// <summary>
        /// ANSI code page number of the controller's default language, as a string; null when that
        /// context has no default language.
        /// </summary>
        private readonly string m_CurrentCodePage;

        #endregion

        #region Dynamic fields

        /// <summary>
        /// Changes through SetCurrentItem only, which also tells the logger.
        /// </summary>
        private IIECPLObject m_CurrentMakeItem;
        private bool m_IsSecondMakeLoop;
        /// <summary>
        /// Stays at its default value until SetCompileResultToError; nothing in this class resets
        /// it.
        /// </summary>
        private CompileReturnValue m_Result;

        #endregion

        #region Properties

        public IWorkingContext WorkingContext => m_WorkingContext;
        public bool IsConsistentCompile => Selection.IsConsistentCompile;
        public IecplCompilePhase CompilePhase => m_CompilePhase;
        public DateTime StartTimeOfCompile => m_StartTimeOfCompile;
        public bool SimulationSupported => m_SimulationSupported;
        public bool VPlcSupported => m_VPlcSupported;
        public string CurrentCodePage => m_CurrentCodePage;
        public IIECPLObject CurrentMakeItem { get => m_CurrentMakeItem; private set => m_CurrentMakeItem = value; }
        public bool IsSecondMakeLoop { get => m_IsSecondMakeLoop; private set => m_IsSecondMakeLoop = value; }
        public CompileReturnValue Result { get => m_Result; private set => m_Result = value; }

        #endregion

        #region Construction

        public static MakeContext Create(MakeSelection selection, IMakeLoggingInternal logger, IecplCompilePhase compilePhase, Check4NeedsCompile check4NeedsCompile)
        {
            // Goes through the three-argument Create so the null and singleton checks run before
            // the check delegate is stored.
            MakeContext makeContext = Create(selection, logger, compilePhase);
            makeContext.Check4Compile = check4NeedsCompile;

            return makeContext;
        }

        public static MakeContext Create(MakeSelection selection, IMakeLoggingInternal logger, IecplCompilePhase compilePhase)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }

            // Checked before construction, so when this throws, the constructor never registers a
            // second context with the make service.
            if (MakeContextAccess.IsActive)
            {
                throw new InvalidOperationException("A make context is already active, but this must be a singleton. " +
                    "The other instance was not disposed correctly!");
            }

            return new MakeContext(selection, logger, compilePhase);
        }

        private MakeContext(MakeSelection selection, IMakeLoggingInternal logger, IecplCompilePhase compilePhase)
            : base((string)null)
        {
            m_Selection = selection;
            m_Logger = logger;
            m_CompilePhase = compilePhase;

            // The controller target supplies the working context, the code page and both binary
            // support flags below.
            ICoreObject controllerTarget = selection.PLC.ControllerTarget;

            m_WorkingContext = controllerTarget.GetWorkingContext();

            // remember StartTimeOfCompile as UTC as initial World time, because all objects are Utc dependent
            m_StartTimeOfCompile = DateTimeExtensions.EnhancedUtcNow;

            m_CurrentCodePage = controllerTarget.Context.DefaultLanguage?.TextInfo.ANSICodePage.ToString();

            // Both conditions must hold; with &&, project support is not queried when the PLC
            // scope already rules simulation out.
            m_SimulationSupported = AdditionalBinaryHelper.IsSimulationBinarySupported(PLC.PlcScope)
                && AdditionalBinaryHelper.GetProjectSimulationSupport(controllerTarget);

            m_VPlcSupported = AdditionalBinaryHelper.IsVPlcBinaryAdaptionNeeded(controllerTarget);

            m_MakeImpl = (IMakePrivate)WorkingContext.GetCommonService<IMakeInternal>();
            // From here on the make service returns this instance as its current context until
            // Dispose clears it.
            m_MakeImpl.SetCurrentMakeContext(this);

            m_Compilables = new PEDictionary<ICoreObject, Compilable>();
        }

        protected override void Dispose(bool disposing)
        {
            // Dispose releases the fixed compile time, clears the current item for the logger,
            // sends a finished event if a run was started but not finished, and only then
            // unregisters from the make service.
            ReleaseFixedCompileTime();
            SetCurrentItem(null);

            // A non-null observer list means the started event went out without a finished event;
            // the ContextDisposing state and an empty block list close that run.
            if (m_CompileEventObserver != null)
            {
                SendCompileFinishedEvent(MakeState.ContextDisposing, new List<ICoreObject>(), isFinalPhase: true);
            }

            m_MakeImpl.SetCurrentMakeContext(null);

            base.Dispose(disposing);
        }

        public void SetCurrentItem(IIECPLObject block)
        {
            // Same reference means nothing to do, so the logger is not told twice about one item;
            // null clears the item.
            if (CurrentMakeItem == block)
            {
                return;
            }

            CurrentMakeItem = block;
            m_Logger.SetCurrentItem(block, IsSecondMakeLoop);
        }
        #endregion

        public void PrepareDeltaCompileForSecondMakeLoop()
        {
            // Set before the delta preparation, so every later SetCurrentItem call reports the
            // item to the logger as second-loop work.
            IsSecondMakeLoop = true;
            this.Selection.PrepareDeltaCompile();
        }

        #region Post Compile Checks

        public void SetCompileResultToError()
        {
            Result = CompileReturnValue.ReturnWithError;
        }

        public void LogMissingSimulationSupportForProtectedBlock()
        {
            // Logs only on a rebuild with simulation supported, for a simulation-relevant
            // protected block that has no simulation binary; failing any check returns silently.
            if (!Selection.Rebuild)
            {
                return;
            }

            if (!SimulationSupported)
            {
                return;
            }

            // The as-cast passes null for items that are not IPlusCodeBlock.
            if (!AdditionalBinaryHelper.IsSimulationRelevant(CurrentMakeItem as IPlusCodeBlock))
            {
                return;
            }

            if (AdditionalBinaryHelper.HasAdditionalBinary(CurrentMakeItem?.CoreObject, PlusBinaryType.Simulation))
            {
                return;
            }

            Log.Log("BL_SIMULATION_SUPPORT_BINARY_NOT_APPLIED");
        }

        /// <summary>
        /// Runs only on a rebuild and has two cases. Without VPlc support, it logs when the item
        /// already carries a VPlc binary. With support, it logs for a code block that lacks the
        /// binary, unless the PLC is itself a VPlc.
        /// </summary>
        public void LogMissingVPlcSupportForProtectedBlock()
        {
            if (!Selection.Rebuild)
            {
                return;
            }

            // Both branches log the same message key.
            if (VPlcSupported == false)
            {
                if(AdditionalBinaryHelper.HasAdditionalBinary(CurrentMakeItem?.CoreObject, PlusBinaryType.VPlc))
                {
                    Log.Log("BL_VPLC_SUPPORT_BINARY_NOT_APPLIED");
                }
                return;
            }

            if (!(CurrentMakeItem is ICodeBlock))
            {
                return;
            }

            if (AdditionalBinaryHelper.HasAdditionalBinary(CurrentMakeItem?.CoreObject, PlusBinaryType.VPlc))
            {
                return;
            }

            if (PLC.IsVPlc)
            {
                return;
            }

            Log.Log("BL_VPLC_SUPPORT_BINARY_NOT_APPLIED");
        }

        #endregion

        #region Generated Compilables

        /// <summary>
        /// Null when the context came from the three-argument Create.
        /// </summary>
        public Check4NeedsCompile Check4Compile
        {
            get;
            private set;
        }

        private readonly PEDictionary<ICoreObject, Compilable> m_Compilables;

        /// <summary>
        /// Gives one Compilable per core object for the context's lifetime; the first call creates
        /// and stores it, and later calls return that same instance.
        /// </summary>
        public Compilable GetCompilable(ICoreObject iecplObject)
        {
            Compilable compilable;
            if (!m_Compilables.TryGetValue(iecplObject, out compilable))
            {
                compilable = new Compilable(iecplObject);
                m_Compilables[iecplObject] = compilable;
            }
            return compilable;
        }

        // On the Make context there is only one generator DLC for each kind of DOL item. 
        // However, more than one generator may be installed already by importing older tool versions.
        // So we need to insert all of them into our dictionary, but the last one must take precendence 
        // when there's a duplicate: The last one is from the most recent version, i.e. the current one.
        private PEDictionary<CompilableGenerator, ICompilableGenerator> m_Generators;
        /// <summary>
        /// Any access loads the generators on first use, so callers never see the field before it
        /// is filled.
        /// </summary>
        private PEDictionary<CompilableGenerator, ICompilableGenerator> Generators
        {
            get
            {
                LoadGenerators();
                return m_Generators;
            }
        }

        public ICompilableGenerator GetGenerator(CompilableGenerator generatorKey)
        {
            // Looks the key up after loading; this method adds no handling for a key that no
            // factory produced.
            ICompilableGenerator generator = Generators[generatorKey];
            return generator;
        }

        public bool BuildBlockInterface(ICoreObject iecplObject)
        {
            // Compiles the interface with the selection's make mode and false as second argument;
            // the result is what CompileInterface reports as updated.
            var blockInterface = InterfaceModelHelper.GetBlockInterfaceInternal(iecplObject);
            bool isUpdated = blockInterface.CompileInterface(Selection.MakeMode, false);
            return isUpdated;
        }

        /// <summary>
        /// Checks the idents of the block's body against the objects they reference and adapts the
        /// ones that changed, as the block's ident manager finds them.
        /// </summary>
        public void CheckAndAdaptBodyIdents(ICoreObject iecplObject)
        {
            IIECPLObject item = iecplObject.GetIECPLObject();
            IIdentManager identManager = item?.IdentManager as IIdentManager;
            if (identManager == null)
            {
                return;
            }
            // The using block disposes the registration even when adapting throws; the idents
            // CheckIdents returns are passed straight into AdaptIdents.
            using (identManager.Register(IdentManagerRegisterMode.IgnoreErrors))
            {
                identManager.AdaptIdents(identManager.CheckIdents());
            }
        }

        /// <summary>
        /// Compiles the block's body through the PLC's block compile support; dependencies are
        /// updated as the selection says.
        /// </summary>
        public bool BuildBlockBody(ICoreObject iecplObject)
        {
            var block = iecplObject.GetIECPLObject() as IBlock;
            // Returns false without compiling when the object does not resolve to an IBlock.
            return block != null && PLC.Services.Get<IBlockCompileSupport>().CompileBlock(block, Selection.UpdateDependencies);
        }

        /// <summary>
        /// Visits generators in the dictionary's value order; loading happens on the first call.
        /// </summary>
        public void ForAllGenerators(Action<ICompilableGenerator> action)
        {
            foreach (ICompilableGenerator generator in Generators.Values)
            {
                action(generator);
            }
        }

        /// <summary>
        /// Null results are skipped, so with three generators of which one returns null the list
        /// has two entries.
        /// </summary>
        public List<T> ForAllGenerators<T>(Func<ICompilableGenerator, T> func)
        {
            var results = new List<T>();
            foreach (ICompilableGenerator generator in Generators.Values)
            {
                var result = func(generator);
                if (result != null)
                {
                    results.Add(result);
                }
            }

            return results;
        }

        /// <summary>
        /// Runs its body once per context; later calls return at the null check. Each factory
        /// receives this context, and factories returning null add nothing.
        /// </summary>
        private void LoadGenerators()
        {
            if (m_Generators != null)
            {
                return;
            }

            m_Generators = new PEDictionary<CompilableGenerator, ICompilableGenerator>();
            // The enumeration order decides which generator stays when two share a GeneratorId,
            // because the indexer assignment overwrites.
            foreach (var generatorFactory in WorkingContext.LoadDlcs<ICompilableGeneratorFactory>())
            {
                ICompilableGenerator generator = generatorFactory.CreateGenerator(this);
                if (generator != null)
                {
                    m_Generators[generator.GeneratorId] = generator;
                }
            }
        }
        #endregion

        #region Launching and sending events

        /// <summary>
        /// Non-null exactly between the started event and the finished event, so it also marks
        /// whether a run is open.
        /// </summary>
        private List<INotifyOnCompile> m_CompileEventObserver;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendCompileStartedEvent()
        {
            if (m_CompileEventObserver != null)
            {
                throw new InvalidOperationException("Cannot send a second CompileStarted-event");
            }

            var arg = new StartingCompileArguments(this);

            // Bulk mode begins before the consistency check and the receivers; it ends at
            // CallsUpdated or at the finished event, whichever comes first.
            m_Bulking = WorkingContext.ActivateObjectFrameBulkMode();

            // Relies on MakeScope ordering: only scopes at or above PLC check tag data
            // consistency, and only in the first phase.
            if (arg.IsFirstPhase && Selection.Scope >= MakeScope.PLC)
            {
                TagDataConsistency.EnsureConsistency(this);
            }

            m_CompileEventObserver = LoadObserver(WorkingContext);

            foreach (var eventReceiver in m_CompileEventObserver)
            {
                eventReceiver.OnStartingCompile(arg);
            }

            // Created after all receivers handled the start; PreparationDone, CompilingBlock and
            // FinishedBlockCompile all share this one argument object.
            m_StandardCompileEventArg = new CompileEventArguments(this);
        }

        private List<INotifyOnCompile> LoadObserver(IWorkingContext wc)
        {
            // The list is cached as a service of the working context, so later contexts there
            // reuse it with its ordering; when no receiver is found it throws and caches nothing.
            var eventReceivers = wc.GetService<List<INotifyOnCompile>>();
            if (eventReceivers == null)
            {
                eventReceivers = WorkingContext.DlcResolver.GetAll<INotifyOnCompile>().ToList();

                if (eventReceivers.Count == 0)
                {
                    throw new InvalidOperationException("No one registered for INotifyOnCompile?!  Setup problem?");
                }

                // Sorts ascending by Ordering as int, so a receiver with Ordering 10 starts before
                // one with 20.
                eventReceivers.Sort(((x, y) => (int)(x.Ordering) - (int)(y.Ordering)));
                ((IServiceContainer)wc).AddService(typeof(List<INotifyOnCompile>), eventReceivers);
            }
            return eventReceivers;
        }

        private IDisposable m_Bulking;
        private CompileEventArguments m_StandardCompileEventArg;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendCompileFinishedEvent(MakeState overallCompileResult, ICollection<ICoreObject> compiledBlocks, bool isFinalPhase)
        {
            if (m_CompileEventObserver == null)
            {
                throw new InvalidOperationException("SendCompileStartedEvent was not called or second call to SendCompileFinishedEvent?");
            }

            // The fixed time and bulk mode are released before any receiver hears that the compile
            // finished.
            ReleaseFixedCompileTime();
            m_Bulking?.Dispose();
            m_Bulking = null;

            // Finished events go to receivers in reverse of their start order, so the one started
            // first finishes last. The reversed order is a copy, so the list cached in the working
            // context keeps its start order.
            m_CompileEventObserver = Enumerable.Reverse(m_CompileEventObserver).ToList();

            var arg = new FinishedCompileArguments(this, overallCompileResult, compiledBlocks, isFinalPhase);
            foreach (INotifyOnCompile eventReceiver in m_CompileEventObserver)
            {
                eventReceiver.OnCompileFinished(arg);
            }

            // Clearing both makes a second finished call throw and lets Dispose skip its own
            // finished event.
            m_StandardCompileEventArg = null;
            m_CompileEventObserver = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendEventPreparationDone()
        {
            // Throws through ForAllEventReceiver when no run is open.
            ForAllEventReceiver(
                (receiver, arg) =>
                {
                    receiver.OnPreparationDone(arg);
                    return;
                }
                , m_StandardCompileEventArg);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendEventInterfacesCompiled(ICollection<Compilable> bodiesToMake, out int totalItemsToCompile)
        {
            // The count of bodies to make is handed back as totalItemsToCompile before the
            // receivers run.
            FixCompileTime();
            totalItemsToCompile = bodiesToMake.Count;

            ForAllEventReceiver(
                (receiver, arg) =>
                {
                    receiver.OnInterfacesCompiled(arg);
                    return;
                }
                , new InterfaceCompiledEventArguments(this));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendEventCallsUpdated()
        {
            FixCompileTime();

            ForAllEventReceiver(
                (receiver, arg) =>
                {
                    receiver.OnCallsUpdated(arg);
                    return;
                }
                , new CallsUpdatedEventArguments(this));

            // Bulk mode ends only after the receivers have handled the updated calls; the null
            // assignment makes a later release a no-op.
            m_Bulking?.Dispose();
            m_Bulking = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendEventCompilingBlock()
        {
            FixCompileTime();

            ForAllEventReceiver(
                (receiver, arg) =>
                {
                    // The cast throws InvalidCastException when the current item is not an IBlock;
                    // a null item passes as null.
                    receiver.OnStartingBlockCompile(arg, (IBlock)CurrentMakeItem);
                    return;
                }
                , m_StandardCompileEventArg);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendEventFinishedBlockCompile(MakeState blockCompileResult)
        {
            // The fixed time is released before the receivers hear that the block finished.
            ReleaseFixedCompileTime();

            ForAllEventReceiver(
                (receiver, arg) =>
                {
                    receiver.OnFinishedBlockCompile(arg, (IBlock)CurrentMakeItem, blockCompileResult);
                    return;
                }
                , m_StandardCompileEventArg);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MakeState RunGeneralPostCompileChecks(MakeState overallCompileResult, ICollection<ICoreObject> compiledBlocks, ICollection<ICodeBlock> obs)
        {
            // Must run while a run is open, since the receiver list is used without a null check;
            // a null obs becomes an empty list.
            var postCompileCheckArgs = new PostCompileChecksArguments(this, compiledBlocks, obs ?? new List<ICodeBlock>());
            foreach (INotifyOnCompile eventReceiver in m_CompileEventObserver)
            {
                ((FinishedCompileArguments)postCompileCheckArgs).OverallCompileResult = overallCompileResult;
                overallCompileResult |= eventReceiver.RunGeneralPostCompileChecks(postCompileCheckArgs);
            }
            // The value returned is the running value. It includes what the last receiver
            // returned, and if there are no receivers it is the value passed in.
            return overallCompileResult;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MakeState RunConsistencyPostCompileChecks(MakeState overallCompileResult, ICollection<ICoreObject> compiledBlocks, ICollection<ICodeBlock> obs)
        {
            // Same pattern as the general checks: every receiver sees the running result, which is
            // returned after the last one.
            var postCompileCheckArgs = new PostCompileChecksArguments(this, compiledBlocks, obs ?? new List<ICodeBlock>());
            foreach (INotifyOnCompile eventReceiver in m_CompileEventObserver)
            {
                ((FinishedCompileArguments)postCompileCheckArgs).OverallCompileResult = overallCompileResult;
                overallCompileResult |= eventReceiver.RunConsistencyPostCompileChecks(postCompileCheckArgs);
            }
            return overallCompileResult;
        }

        /// <summary>
        /// Throws an InvalidOperationException without a message when no started event is open.
        /// </summary>
        private void ForAllEventReceiver<T>(Action<INotifyOnCompile, T> invoke, T arg)
        {
            if (m_CompileEventObserver == null)
            {
                throw new InvalidOperationException();
            }

            foreach (INotifyOnCompile eventReceiver in m_CompileEventObserver)
            {
                invoke(eventReceiver, arg);
            }
        }

        /// <summary>
        /// Releasing first means a second fix in a row replaces the first one instead of stacking
        /// on it.
        /// </summary>
        private static void FixCompileTime()
        {
            ReleaseFixedCompileTime(); // free preceding one if present
            DateTimeExtensions.FixCurrentCompileTime(true);
        }

        private static void ReleaseFixedCompileTime()
        {
            DateTimeExtensions.FixCurrentCompileTime(false);
        }

        #endregion
    }
}

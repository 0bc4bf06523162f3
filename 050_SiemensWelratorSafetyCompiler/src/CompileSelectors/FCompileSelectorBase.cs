/*
 * Routes compile requests from the build framework to per-id compile steps and watches finished
 * compiles for failsafe blocks. Each derived selector names one FCompileStep. Init creates a step
 * for an id through the step factory the first time it sees that id and stores it in
 * CompileInstructions; CalculateTotalCompileSize, Compile and Dispose then forward to that step,
 * and Dispose also drops it. OnPostAttach must run before Init, because it registers the step
 * factory, the notification factory and the coded protection service that later calls resolve. A
 * static background task, shared by all selectors, walks the global and optional assembly sets
 * when no task exists yet or when the last finished walk returned false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Common.Security;
using Siemens.Welrator.Safety.Compiler.CompileSelectors.Step;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Compiler.Security;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;


namespace Siemens.Welrator.Safety.Compiler.CompileSelectors
{
    /// <summary>
    /// Of the compile notification hooks, only OnCompileFinished acts; the others are no-ops, and
    /// the post-compile checks always report success.
    /// </summary>
    internal abstract class FCompileSelectorBase : AbstractDlc, ICompile, IPrepareCompile, INotifyOnCompile
    {
        #region members

        /// <summary>
        /// Maps each compile id passed to Init to the step created for it. The forwarding methods
        /// index it directly, so an id that was never initialised, or was already disposed, throws
        /// KeyNotFoundException.
        /// </summary>
        protected IDictionary<int, ICompile> CompileInstructions { get; }

        /// <summary>
        /// Ids of controller targets whose finished compile included a failsafe block;
        /// SetCompileState stores each id at most once.
        /// </summary>
        private readonly IList<ObjectId> m_ChangedCpuIds;

        /// <summary>
        /// Static, so it is shared by every selector instance; a walk that is still running,
        /// faulted or returned true is not started again on a later attach.
        /// </summary>
        private static System.Threading.Tasks.Task<bool> s_Task;

        #endregion

        #region initialization
        protected FCompileSelectorBase()
        {
            CompileInstructions = new Dictionary<int, ICompile>();
            m_ChangedCpuIds = new List<ObjectId>();
        }

        protected override void OnPostAttach()
        {
            // done as part of OnPostAttach (and not constructor) as only then the products can be read from the siemens assemblies
            if (s_Task == null || (s_Task.Status == System.Threading.Tasks.TaskStatus.RanToCompletion && !s_Task.Result))
            {
                // The walk runs on a thread-pool thread, so attach does not wait for it; its bool
                // result is only read on the next attach to decide whether to retry.
                s_Task = System.Threading.Tasks.Task.Run(delegate
                {
                    using (var assemblyIterator = new AssemblyIterator())
                    {
                        var result = assemblyIterator.IterateOverAssemblySet(CompilerLoader.AssembliesGlobal);
                        using (var assemblyIteratorInterface = new Interface.Security.AssemblyIterator())
                        {
                            // The &= keeps the result false if either walk fails; only the
                            // optional set is walked with the extra true argument.
                            result &= assemblyIteratorInterface.IterateOverAssemblySet(CompilerLoader.AssembliesOptional, true);
                        }
                        return result;
                    }
                });
            }

            // These registrations must come before FCompileStepFactory, Init and OnCompileFinished
            // are used, since those resolve the services registered here.
            Register<IFCompileStepFactory, FCompileStepFactory>();
            Register<IFSplCompileNotificationFactory, FSplCompileNotificationFactory>();
            // The coded protection service must be registered before the next line resolves it to
            // create a package. The cast throws InvalidCastException if FailsafeObjectFactory is
            // not an IFomPackageRegistry.
            Register<IFailsafeCodedProtection>(Dlcs.CodedProtection);
            ((IFomPackageRegistry)FailsafeObjectFactory).Register(Resolve<IFailsafeCodedProtection>().CreateCodedProtectionFomPackage());
        }

        /// <summary>
        /// Resolved again on every access rather than cached.
        /// </summary>
        protected IFCompileStepFactory FCompileStepFactory => Resolve<IFCompileStepFactory>();
        #endregion

        #region IPrepareCompile
        public long CalculateTotalCompileSize(int id)
        {
            return CompileInstructions[id].CalculateTotalCompileSize(id);
        }

        public bool CanCalculateTotalCompileSize(int id)
        {
            return CompileInstructions[id].CanCalculateTotalCompileSize(id);
        }

        public CompileReturnValue Compile(int id)
        {
            return CompileInstructions[id].Compile(id);
        }

        /// <summary>
        /// The step releases its resources before its entry is removed, so a later Init with the
        /// same id builds a fresh step.
        /// </summary>
        public void Dispose(int id)
        {
            CompileInstructions[id].Dispose(id);
            CompileInstructions.Remove(id);
        }

        /// <summary>
        /// Every selector reports Post ordering, whatever its FCompileStep.
        /// </summary>
        public ClientCompileOrder Ordering => ClientCompileOrder.Post;

        public void Init(int id, ICommand command, IMessagePathFactory messagePathFactory, IDomainServiceProcessState domainServiceProcessState, ICompileData compileData, ICompileCommonData compileCommonData)
        {
            // Checked first, because the step factory receives compileData when it creates a step.
            if (compileData == null) throw new ArgumentNullException("compileData");

            // A known id reuses its step. For example, calling Init(3, ...) twice creates one step
            // and calls its Init twice.
            if (!CompileInstructions.TryGetValue(id, out var compile))
            {
                compile = FCompileStepFactory.CreateCompileStep(FCompileStep, compileData);
                CompileInstructions.Add(id, compile);
            }
            CompileInstructions[id].Init(id, command, messagePathFactory, domainServiceProcessState, compileData, compileCommonData);
        }

        public CompileReturnValue PrepareCompile(string compileType,
                                                 ICommand command,
                                                 IFeedbackContext feedbackContext,
                                                 DisplayStrategy displayStrategy,
                                                 IMessageCell parentMessageCell,
                                                 IDomainServiceProcessState domainServiceProcessState,
                                                 ICompileGlobalData compileGlobalData)
        {
            // Preparation does no work and always reports NoError.
            return CompileReturnValue.NoError;
        }
        #endregion

        #region FCompileSelectorBase specific
        /// <summary>
        /// Supplied by each derived selector; Init passes it to the step factory together with
        /// compileData.
        /// </summary>
        protected abstract FCompileStep FCompileStep { get; }
        #endregion

        #region Implementation of INotifyOnCompile

        public void OnStartingCompile(StartingCompileArguments startArguments)
        {
            // nothing to do
        }

        public void OnCompileFinished(FinishedCompileArguments finishedArguments)
        {
            if (finishedArguments == null) throw new ArgumentNullException("finishedArguments");

            IProgrammableDevice target;
            // Both conditions must hold: the controller target must map to a programmable device
            // in the failsafe object model, and the notification built for that device must find a
            // failsafe block among the compiled blocks. A device that gets the disabled
            // notification never passes.
            if (Resolve<IFailsafeObjectFactory>().TryCreate(finishedArguments.PLC.ControllerTarget, out target)
                && Resolve<IFSplCompileNotificationFactory>().CreateFSplCompileNotification(target).IsFailsafeCompileRequired(finishedArguments.CompiledBlocks))
            {
                SetCompileState(finishedArguments.PLC.ControllerTarget);
            }
        }

        public void OnPreparationDone(CompileEventArguments eventArguments)
        {
            // nothing to do
        }

        public void OnInterfacesCompiled(InterfaceCompiledEventArguments eventArguments)
        {
            // nothing to do
        }

        public void OnCallsUpdated(CallsUpdatedEventArguments eventArguments)
        {
            // nothing to do
        }

        public void OnStartingBlockCompile(CompileEventArguments eventArguments, Siemens.Welrator.PlcLanguages.BlockLogic.IBlock block)
        {
            // nothing to do
        }

        public void OnFinishedBlockCompile(CompileEventArguments eventArguments,
                                           Siemens.Welrator.PlcLanguages.BlockLogic.IBlock block,
                                           MakeState blockCompileResult)
        {
            // nothing to do
        }

        public MakeState RunGeneralPostCompileChecks(PostCompileChecksArguments postCompileArguments)
        {
            return MakeState.Success;
        }
        ///<inherit/>
        public MakeState RunConsistencyPostCompileChecks(PostCompileChecksArguments postCompileArguments)
        {
            return MakeState.Success;
        }

        private void SetCompileState(ICoreObject targetScope)
        {
            // Contains is a linear search, so it costs more as more CPUs are recorded; it keeps
            // ids from being duplicated.
            if (!m_ChangedCpuIds.Contains(targetScope.Id))
                m_ChangedCpuIds.Add(targetScope.Id);
        }
        #endregion
    }
}

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Workflow.Config
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using static ParallelMake;
    using TIA.ParallelMake.Compile;
    using TIA.ParallelMake.Logging;
    using Make;
    using TIA.ParallelMake.DuplicateResolving;
    using TIA.ParallelMake.Tasks;
    using TIA.ParallelMake.Tasks.BlockInfoBasedEnvironmentModifying;
    using TIA.ParallelMake.Tasks.BlockInfoBasedNonModifying;
    using TIA.ParallelMake.Tasks.EnvironmentModifying;
    using TIA.ParallelMake.Tasks.EnvironmentModifying.RestoreEnvironment;
    using TIA.ParallelMake.Tasks.EnvironmentModifying.CleanUpEnvironment;
    using TIA.ParallelMake.Tasks.TargetBased;
    using LibraryBlocksUpdaterTask = Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.EnvironmentModifying.RestoreEnvironment.LibraryBlocksUpdaterTask;
    using ResolveDuplicateNumbers = Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.EnvironmentModifying.ResolveDuplicateNumbers;

    /// <summary>
    /// Builds the fixed, priority-ordered task lists for one make pass. The lists are made once in
    /// the constructor and exposed read-only. isFirstRun adds extra tasks before compiling, and
    /// finalizeCompile decides whether the post-compile checks exist at all.
    /// </summary>
    class ParallelMakeConfiguration : IParallelMakeConfiguration
    {
        /// <summary>
        /// Set once in the constructor and never null.
        /// </summary>
        public ICompileFilter CompileFilter { get; }

        /// <summary>
        /// Constructor of a ParallelMakeConfiguration
        /// </summary>
        /// <param name="compileFilter"></param>
        /// <param name="services">Instance of IParallelMakeTaskServices for dependency injection</param>
        /// <param name="isFirstRun"></param>
        /// <param name="finalizeCompile">Indicates whether this is the final part of the build process</param>
        public ParallelMakeConfiguration(
            ICompileFilter compileFilter,
            IParallelMakeTaskServices services,
            bool isFirstRun,
            bool finalizeCompile)
        {
            // services is checked first because every task below reads from it. A null would
            // otherwise fail partway through building the lists.
            if (services == null) throw new ArgumentNullException("services");
            // The null check on compileFilter comes before the assignment, so the property is
            // never left null.
            CompileFilter = compileFilter ?? throw new ArgumentNullException("compileFilter");
            // Mirrors the constructor argument. When it is false, both post-compile lists are
            // empty.
            FinalizeCompile = finalizeCompile;

            // Global environment-modifying tasks that run before compiling. Their order is decided
            // by the priority sort below, not by the order they are written in.
            var environmentModifyingBeforCompile = new List<IGlobalEnvironmentModifyingTask>()
            {
                new LibraryBlocksUpdaterTask(TaskPriority.Early,
                    services.BlockInfoFactory,
                    services.LibAccess,
                    services.ProgramInformationSourceData,
                    services.IECPLExpandoData,
                    services.ProgramBlocksFolder,
                    services.ControllerTarget,
                    services.IdentManagerProgramXRef,
                    services.PLCLibraryService),
                new ResolveDuplicateNumbers(TaskPriority.Late,
                    services.CreateDuplicateResolver,
                    services.BlockInfoFactory),
            };

            // Only the first run adds NvtMakeTask and AdditionalBinariesTask. Later runs get just
            // the library update and the duplicate-number resolving.
            if (isFirstRun)
            {
                environmentModifyingBeforCompile.AddRange(new List<IGlobalEnvironmentModifyingTask>
                {
                    new NvtMakeTask(TaskPriority.Early,
                        services.MessagePathFactory,
                        services.MakeSystem,
                        services.ControllerTarget,
                        services.CreateCompileScope),
                    new AdditionalBinariesTask(
                        TaskPriority.Early,
                        services.IsVPlc,
                        services.PlcScope),
                });
            }

            // OrderBy is a stable sort, so Early tasks run before Late ones and tasks of equal
            // priority keep their list order. The first-run Early tasks therefore run after the
            // library updater but before ResolveDuplicateNumbers, even though they are appended
            // after it.
            PreCompileGlobalEnvironmentModifyingTasks = environmentModifyingBeforCompile.OrderBy(t => t.Priority).ToList();

            // A single task, so the sort only keeps the same shape as the other lists.
            var nonModifyingBeforeCompile = new List<IGlobalNonModifyingMakeTask>
            {
                new AmbiguityDetectorTask(TaskPriority.Normal,
                    services.CreateCompileScope,
                    services.AmbiguityDetector),
            };
            PreCompileGlobalNonModifyingMakeTasks = nonModifyingBeforeCompile.OrderBy(t => t.Priority).ToList();

            // The restorers are passed in as one list to a single task, so their order is the list
            // order and is not sorted by priority. All three tasks here have Normal priority, so
            // the sort keeps them in this order: restore, then mark renumbered blocks as modified,
            // then verify.
            var environmentBlockInfoBasedModifyingBeforeCompile =
                new List<IBlockInfoBasedEnvironmentModifyingTask>
                {
                    new RestoreBlockInfoEnvironmentTask(TaskPriority.Normal,
                        new List<IEnvironmentRestorer>
                        {
                            new InterfaceBasedLibraryElementRestorer(),
                            new InstructionIdentBasedLibraryElementRestorer(
                                services.PLCLibraryService),
                            new DataTypeBlockIdentBasedLibraryElementRestorer(),
                            new ReferencedDbsRestorer(
                                new DbCreationSupport()),
                            new EntityBasedEnvironmentRestorer(services.CompilationServiceFactory)
                        }),
                    new SetCodeModifiedForRenumberedBlocksTask(TaskPriority.Normal),
                    new VerifyBlockInfoEnvironmentTask(TaskPriority.Normal),
                };

            PreCompileBlockInfoBasedEnvironmentModifyingTasks =
                environmentBlockInfoBasedModifyingBeforeCompile.OrderBy(t => t.Priority).ToList();

            // Both tasks have Normal priority, so validation stays ahead of the global search
            // notification.
            var nonModifyingBlockInfoBeforeCompile = new List<IBlockInfoBasedNonModifyingMakeTask>
            {
                new ValidateOnCompileTask(TaskPriority.Normal),
                new NotifyGlobalSearchTask(TaskPriority.Normal, services.GlobalSearchCompileNotifier),

            };
            PreCompileBlockInfoBasedNonModifyingMakeTasks = nonModifyingBlockInfoBeforeCompile.OrderBy(t => t.Priority).ToList();

            // Post-compile checks are only built on the final pass. Earlier passes get empty lists
            // instead.
            if (finalizeCompile)
            {
                // Both tasks have Normal priority, so unused system elements are removed before
                // the callee list is checked.
                var environmentModifyingAfterCompile = new List<IGlobalEnvironmentModifyingTask>
                {
                    new RemoveUnusedSystemElements(TaskPriority.Normal,
                        services.GetAllUnreferencedIDBOfLibElements,
                        services.GetFolder,
                        services.ControllerTarget,
                        services.ProgramBlocksFolder),
                    new CheckCalleeListTask(TaskPriority.Normal,
                        services.IdentManagerProgramXRef,
                        services.IECPLExpandoData),
                };

                PostCompileGlobalEnvironmentModifyingTasks =
                    environmentModifyingAfterCompile.OrderBy(t => t.Priority).ToList();

                // Every task here has Normal priority, so the stable sort keeps this list order.
                // To move a check earlier or later, change its position in the list or its
                // priority.
                var nonModifyingMakeTasksAfterCompile = new List<IGlobalNonModifyingMakeTask>
                {
                    new CheckBlockLimitsTask(TaskPriority.Normal,
                        services.MDD),
                    new UpdateGlobalSwChecksum(TaskPriority.Normal,
                        services.FingerprintContainer,
                        services.UpdateFingerprintBl),
                    new CheckOBsTask(TaskPriority.Normal,
                        services.BlockCompileSupportForward,
                        services.GetPipNameFromSystemConstants,
                        services.MDD),
                    new CheckMemoryUsageTask(TaskPriority.Normal,
                        services.ResourceInformation,
                        services.ControllerTarget),
                    new CheckTagAssignmentTask(TaskPriority.Normal,
                        services.XRefConsistencyService,
                        services.ControllerTarget),
                    new UpdateUnitFingerprintsTask(TaskPriority.Normal,
                        services.CreateCompileScope,
                        services.SplSwUnitManager),

                    new CheckOnMakeTask(TaskPriority.Normal,
                        services.ExecuteCheckOnMake),
                    new ResetAttributesTask(TaskPriority.Normal,
                        services.ResetNextBuildLevel),
                    new ProDiagValidationTask(TaskPriority.Normal,
                        services.CreateCompileScope,
                        services.ProDiagTargetPostCompileStep,
                        services.ControllerTarget),
                    new CheckGraphTextlistsTask(TaskPriority.Normal, services.GraphTextListManagerFactory),
                    new SemanticTreeValidationTask(TaskPriority.Normal, 
                        services.DelayedSemanticTreeConsistencyValidator,
                        services.ControllerTarget),
                };

                PostCompileGlobalNonModifyingMakeTasks =
                    nonModifyingMakeTasksAfterCompile.OrderBy(t => t.Priority).ToList();
            }
            else
            {
                // Empty lists rather than null, so callers can enumerate the post-compile tasks on
                // every pass without a null check.
                PostCompileGlobalEnvironmentModifyingTasks = new List<IGlobalEnvironmentModifyingTask>();
                PostCompileGlobalNonModifyingMakeTasks = new List<IGlobalNonModifyingMakeTask>();
            }
        }

        /// <summary>
        /// Gets a list of global env. modifying tasks to execute before compilation.
        /// </summary>
        /// <returns>List of global env. modifying task to execute</returns>
        public IReadOnlyCollection<IGlobalEnvironmentModifyingTask> PreCompileGlobalEnvironmentModifyingTasks { get; }

        /// <summary>
        /// Gets a list of global non-modifying tasks to execute before compilation.
        /// </summary>
        /// <returns>List of global non-modifying task to execute</returns>
        public IReadOnlyCollection<IGlobalNonModifyingMakeTask> PreCompileGlobalNonModifyingMakeTasks { get; }

        /// <summary>
        /// Gets a list of blockinfo-based env. modifying tasks to execute before compilation.
        /// </summary>
        /// <returns>List of blockinfo-based env. modifying task to execute</returns>
        public IReadOnlyCollection<IBlockInfoBasedEnvironmentModifyingTask> PreCompileBlockInfoBasedEnvironmentModifyingTasks { get; }

        /// <summary>
        /// Gets a list of blockinfo-based non-modifying tasks to execute before compilation.
        /// </summary>
        /// <returns>List of blockinfo-based non-modifying task to execute</returns>
        public IReadOnlyCollection<IBlockInfoBasedNonModifyingMakeTask> PreCompileBlockInfoBasedNonModifyingMakeTasks { get; }

        /// <summary>
        /// Gets a list of global env. modifying tasks to execute after compilation.
        /// </summary>
        public IReadOnlyCollection<IGlobalEnvironmentModifyingTask> PostCompileGlobalEnvironmentModifyingTasks { get; }

        /// <summary>
        /// Gets a list of global non-modifying tasks to execute after compilation.
        /// </summary>
        public IReadOnlyCollection<IGlobalNonModifyingMakeTask> PostCompileGlobalNonModifyingMakeTasks { get; }

        /// <summary>
        /// Indicates whether the final parts of the build should be executed
        /// </summary>
        public bool FinalizeCompile { get; }
    }
}

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake
{
    /// <summary>
    /// Groups build parameter.
    /// </summary>
    struct BuildParameter
    {
        /// <summary>
        /// Constructor of a BuildParameter
        /// </summary>
        /// <param name="rebuildAll"></param>
        /// <param name="resetExtensionMemory"></param>
        /// <param name="deepCheck"></param>
        public BuildParameter(bool rebuildAll, bool resetExtensionMemory, bool deepCheck)
        {
            // A plain value holder with no checks. Any combination of flags is accepted, and
            // ToString decides which one is reported.
            this.RebuildAll = rebuildAll;
            this.ResetExtensionMemory = resetExtensionMemory;
            this.DeepCheck = deepCheck;
        }

        /// <summary>
        /// RebuildAll flag
        /// </summary>
        public readonly bool RebuildAll;
        /// <summary>
        /// ResetExtensionMemory flag
        /// </summary>
        public readonly bool ResetExtensionMemory;
        /// <summary>
        /// DeepCheck flag
        /// </summary>
        public readonly bool DeepCheck;

        /// <summary>
        /// Gets the build parameter as human readable string. On RebuildAll returned string is "Build parameter: RebuildAll", on ResetExtensionMemory returned string is "Build parameter: ResetExtensionMemory", on DeepCheck returned string is "Build parameter: DeepCheck", otherwise delta.
        /// </summary>
        /// <returns>Build parameter as human readable string.</returns>
        /// <seealso cref="object.ToString()"/>
        public override string ToString()
        {
            // The checks run in priority order, so only the first set flag is reported. RebuildAll
            // hides ResetExtensionMemory and DeepCheck, and ResetExtensionMemory hides DeepCheck.
            // For example, (true, true, true) gives "Build parameter: RebuildAll".
            if (this.RebuildAll) return "Build parameter: RebuildAll";
            if (this.ResetExtensionMemory) return "Build parameter: ResetExtensionMemory";
            if (this.DeepCheck) return "Build parameter: DeepCheck";
            // This is reached only when all three flags are false. That includes
            // default(BuildParameter), because a struct's default leaves every flag false.
            return "Build parameter: Delta";
        }
    }
}

/*
 * Sets up and orders the fail-safe make stage of a safety compile. It registers the services the
 * stage resolves, creates the make object and an empty coded tree, and yields the ordered list of
 * make tasks the run executes. Each task is a FailsafeMakeTask that holds one definition and a
 * delegate receiving the program, the plain trees and the coded tree, so a task's only state is
 * what its lambda captures. Optional notification listeners get a pre task and a post task around
 * each step. A few results are built on first use and cached in fields: the variable conventions,
 * the name converter and the clients that need the coded tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Common.Conventions;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Compiler.Interfaces.Feedback;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData;
using Siemens.Welrator.Safety.Compiler.Plus.CompileSignature;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Additionals;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.BlockSplit;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Entities;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Entities.CodedInterface;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Additionals;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.BlocksFinder;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.BlockSplit;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Factories;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.GenerationNeeded;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.Factories;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Tasks;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.UserKnowHowProtection;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Validations;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Validations.CodedTreePreProtect;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.WriteSignatures;
using Siemens.Welrator.Safety.Compiler.Plus.PostCompile;
using Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener;
using Siemens.Welrator.Safety.Core.SignatureService.CompileSignature;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.Feedback.Resources;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories
{
    /// <summary>
    /// Services come from Resolve on the container filled by RegisterServices and the base
    /// registration. Most members build new helper objects on every call; only the three members at
    /// the end of the class keep results between calls.
    /// </summary>
    internal class FMakeBlFactory : FailsafeMakeFactoryBase, IFMakeBlFactory
    {
        #region Constructor
        public FMakeBlFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }
        #endregion

        #region Overrides

        protected override void RegisterServices()
        {
            // The base registrations run first and the ones below are added after them. The
            // single-type calls register an interface under a component name, and the two-type
            // calls bind an interface directly to a class.
            base.RegisterServices();  
            Register<IProductExtender>("Siemens.Simatic.Safety.Common.ProductExtender");
            Register<Interface.Compiler.ICompilerFlagService>(Dlcs.CompilerFlagService);
            Register<IBlockService>("PlcLanguages.BlockLogic.BlockService");
            Register<ICompileSignatureDataProvider>(Dlcs.CompileSignatureDataProvider);
            Register<IBlockGenerationService>(Dlcs.BlockGenerationService);
            // IFailsafeSignatureService and IPlainFunctionalSignatureService share one component
            // name. CreatePlainFunctionalSignature, CreateCodedFunctionalSignature and
            // CreateCompileSignatures all cast the resolved IFailsafeSignatureService to the
            // interface they need. That component must therefore implement all three whenever
            // signatures are enabled.
            Register<IFailsafeSignatureService>(Dlcs.FailsafeSignatureService);
            Register<IPlainFunctionalSignatureService>(Dlcs.FailsafeSignatureService);
            Register<ICodeGenerator>(Dlcs.CodeGeneratorService);
            Register<ICompileFeedbackProvider>(Dlcs.CompileFeedbackProvider);
            Register<IFailsafeBasicBlockLogic>(Dlcs.BasicFBlockHandler);
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            Register<IFFrameMakeFactory, FFrameMakeFactory>();
            Register<IInstructionsMakeFactory, InstructionsMakeFactory>();
            Register<IInterfaceValueFactory, InterfaceValueFactory>();
            Register<IInstructionFactory, InstructionFactory>();
            Register<ICodedIdentificationBlFactory, CodedIdentificationBlFactory>();
            Register<ICompileCommonFactory, CompileCommonFactory>();
            Register<IChangeListenerBlFactory, ChangeListenerBlFactory>();
            Register<IInterfaceCommonFactory, Siemens.Welrator.Safety.Interface.Common.Implementation.InterfaceCommonFactory>();
        }

        #endregion

        #region IFMakeBlFactory Members
        /// <summary>
        /// Resolved on every access rather than stored, so the instance's lifetime is whatever the
        /// container gives for the interface; InstructionsMakeFactory below works the same way.
        /// </summary>
        public IFFrameMakeFactory FrameMakeFactory
        {
            get
            {
                return Resolve<IFFrameMakeFactory>();
            }
        }

        public IInstructionsMakeFactory InstructionsMakeFactory
        {
            get
            {
                return Resolve<IInstructionsMakeFactory>();
            }
        }
       
        /// <summary>
        /// Precondition: plainTrees must be non-null and must hold at least one tree. First()
        /// throws InvalidOperationException on an empty sequence, and the first tree's block
        /// reference resolver is used for the whole make.
        /// </summary>
        public IFMake CreateFMake(IFProgram fProgram, IEnumerable<IPlainTree> plainTrees, IProgressFeedback progressFeedback, CompileType compileType, IFCompileData fCompileData)
        {
            if (plainTrees == null)
            {
                throw new ArgumentNullException("plainTrees");
            }
            // Materializes the sequence once so later steps do not enumerate the caller's source
            // again; an argument that already is an IList is passed on unchanged.
            var plainTreesAsList = plainTrees as IList<IPlainTree> ?? plainTrees.ToList();

            var blockReferenceResolver = plainTreesAsList.First().BlockReferenceResolver;

            // The DLC resolver is reached through the CPU's encapsulated core object. If that
            // context is not an IDlc, or it has no working context, resolver stays null instead of
            // throwing.
            var resolverExtension = fProgram.FCpu.ExtractEncapsulatedCoreObject().Context as IDlc;
            var resolver = resolverExtension?.WorkingContext?.DlcResolver;

            // With a null resolver, the block-data generator argument is null and the finder list
            // holds only the product-extender extensions. With a resolver, its finders come first
            // and the extension finders are appended. The clients and the pre-check verification
            // are built here, at creation time, not when the make runs.
            return new FMake(this, fProgram, plainTreesAsList, compileType, fCompileData,
                progressFeedback, GetClientsWhichNeedsCodedTree(),
                CreateKnowHowProtectionVerificationForPreCheck(), blockReferenceResolver,
                resolver != null ? resolver.Get<IPlainBlockToCreateDataGenerator>() : null, ((resolver != null ? resolver.GetAll<IPlainBlocksToCreateCodedsFinder>() : null) ?? new List<IPlainBlocksToCreateCodedsFinder>())
                .Concat(Resolve<IProductExtender>().Get<IPlainBlocksToCreateCodedsFinderExtension>()));
        }

        /// <summary>
        /// Builds a new coded tree around shared helpers. One data member resolver and one
        /// interface value factory are passed both to the tree and to its UsedSystemBlocks and
        /// UsedVariableState, so all of them use the same instances.
        /// </summary>
        public ICodedTree CreateCodedTree(IEnumerable<IPlainTree> plainTrees, IBlockReferenceResolver blockReferenceResolver, IFCpu fcpu)
        {
            var dataMemberResolver = Resolve<ICompileCommonFactory>().CreateDataMemberResolver();
            var interfaceValueFactory = Resolve<IInterfaceValueFactory>();
            // This single GlobalAndCallTree instance goes to the tree and into the
            // GlobalFProgramContext below. The final lambda creates a new VariableContextState for
            // each call it receives, resolving the global tree factory again each time.
            var globalFProgramContext = new GlobalAndCallTree();
            var identifierMappingFactory = Resolve<IFailsafeCodedProtection>().IdentifierMappingFactory;
            return new CodedTree(
                interfaceValueFactory,
                Resolve<IInstructionFactory>(),
                new UsedSystemBlocks(dataMemberResolver, GetPlainCodedVariableConventions()),
                Resolve<ICodedIdentificationBlFactory>().CreateEmptyCodedIdentification(),
                plainTrees,
                blockReferenceResolver,
                dataMemberResolver,
                identifierMappingFactory,
                new UsedVariableState(dataMemberResolver, interfaceValueFactory),
                globalFProgramContext,
                fcpu,
                new GlobalFProgramContext(globalFProgramContext, Resolve<IFailsafeCodedProtection>().GlobalTreeFactory, r => new VariableContextState(r, Resolve<IFailsafeCodedProtection>().GlobalTreeFactory)));
        }

        /// <summary>
        /// As an iterator, nothing is built until enumeration, and each fresh enumeration builds
        /// new tasks, a new protection DTO and reloads the listeners. Listeners are copied to a
        /// list once per enumeration. If there is at least one, every compiler task is framed by a
        /// pre and a post task with its definition, so the 27 compiler tasks become 81; with none,
        /// only the 27 are yielded.
        /// </summary>
        public IEnumerable<IFailsafeMakeTask> CreateFailsafeMakeTasks(CompileType compileType, IFFrameMake fFrameMake, IProgressFeedback progressFeedback, IFCompileData fCompileData)
        {
            var compilerTasks = CreateCompilerTasks(compileType, fFrameMake, progressFeedback, fCompileData);
            var notifications = GetFailsafeMakeTaskNotifications().ToList();
            foreach (var task in compilerTasks)
            {
                if (notifications.Any())
                {
                    yield return CreatePreTask(task, notifications);
                }
                yield return task;

                if (notifications.Any())
                {
                    yield return CreatePostTask(task, notifications);
                }
            }
        }

        /// <summary>
        /// Built on the first call and returned on every later call. The conventions are
        /// constructed with a single double-quote character as their argument.
        /// </summary>
        public IPlainCodedVariableConventions GetPlainCodedVariableConventions()
        {
            if (m_PlusCpuPlainCodedVariableConventions == null)
            {
                m_PlusCpuPlainCodedVariableConventions = new PlainCodedVariableConventions("\"");
            }
            return m_PlusCpuPlainCodedVariableConventions;
        }

        /// <summary>
        /// Same lazy pattern: the converter from the compile common factory is created once, then
        /// reused.
        /// </summary>
        public IInterfaceCodeVariableNameConverter GetInterfaceCodeVariableNameConverter()
        {
            if (m_InterfaceCodeConverter == null)
            {
                m_InterfaceCodeConverter = CompilerCommonFactory.CreateInterfaceCodedVariableNameConverter();
            }
            return m_InterfaceCodeConverter;
        }

        /// <summary>
        /// Forwards to the IFBlock overload through the coded block's FBlock, so both overloads
        /// build the interface the same way.
        /// </summary>
        public ICodedInterface CreateCodedInterface(IFCodedBlock fCodedSourceBlock)
        {
            return CreateCodedInterface(fCodedSourceBlock.FBlock);
        }

        public ICodedInterface CreateCodedInterface(IFBlock fBlock)
        {
            // A new CodedInterface is made on every call over the block's compile interface, using
            // the cached conventions and the resolved feedback provider.
            return new CodedInterface(fBlock.CompileInterface, GetPlainCodedVariableConventions(), Resolve<ICompileFeedbackProvider>());
        }

        public ICompilerFlagService GetCompilerFlagService()
        {
            return Resolve<ICompilerFlagService>();
        }
        #endregion

        #region Methods

        /// <summary>
        /// The wrapper runs each listener's PreTask in list order. It passes the wrapped task's
        /// definition and the program, plain trees and coded tree that the wrapper itself receives
        /// at run time.
        /// </summary>
        private IFailsafeMakeTask CreatePreTask(IFailsafeMakeTask compilerTask, IEnumerable<IFailsafeMakeTaskNotification> notifications)
        {
            var failsafeMakeTask = CreateTaskTemplate(compilerTask.TaskDefinition);
            failsafeMakeTask.Initilialize((program, plainTrees, codedTree) => notifications.ForEach(t => t.PreTask(compilerTask.TaskDefinition, program, plainTrees, codedTree)));
            return failsafeMakeTask;
        }

        /// <summary>
        /// Mirror of CreatePreTask that calls PostTask on each listener; CreateFailsafeMakeTasks
        /// yields it right after the wrapped task.
        /// </summary>
        private IFailsafeMakeTask CreatePostTask(IFailsafeMakeTask compilerTask, IEnumerable<IFailsafeMakeTaskNotification> notifications)
        {
            var failsafeMakeTask = CreateTaskTemplate(compilerTask.TaskDefinition);
            failsafeMakeTask.Initilialize((program, plainTrees, codedTree) => notifications.ForEach(t => t.PostTask(compilerTask.TaskDefinition, program, plainTrees, codedTree)));
            return failsafeMakeTask;
        }

        /// <summary>
        /// The order of the yields is the run order, so moving a step changes what later steps see.
        /// The coded tree is generated before plain signatures and protection. The
        /// generation-needed step runs twice: between PrepareProtect and Protect for coded blocks,
        /// and after Protect for the global program context. Writing the tree, signatures and data
        /// blocks follows frame, interface and split generation.
        /// </summary>
        private IEnumerable<IFailsafeMakeTask> CreateCompilerTasks(CompileType compileType, IFFrameMake fFrameMake, IProgressFeedback progressFeedback, IFCompileData fCompileData)
        {
            // One DTO is created when enumeration starts. It is shared by the PrepareProtect,
            // Protect and ProtectionDataWrite tasks, which all get the tree protection from it.
            var failsafeTaskFactoryDto = new FailsafeMakeTaskFactoryDto(CreateCodedProtection());
            yield return CreateCheckUserKhpBlocksTask();
            yield return CreateBlockNumberUpdateTask();
            yield return CreateCodedTreeInitializationTask();
            yield return CreateCodedTreeTask(fFrameMake, progressFeedback);
            yield return CreateExecuteRegisteredSetUsedInFProgramTask();
            yield return CreateCalculateAndPersistSignaturesTask();
            yield return CreatePrepareProtectTask(progressFeedback, failsafeTaskFactoryDto);
            yield return CreateGenerationNeededTask(FailsafeMakeTaskDefinition.CalculateCompileSignaturesForCodedBlocks, compileType);
            yield return CreateCodedTreePreProtectValidationTask();
            yield return CreateProtectTask(progressFeedback, failsafeTaskFactoryDto);
            yield return CreateGenerationNeededTask(FailsafeMakeTaskDefinition.CalculateCompileSignaturesForGlobalFProgramContext, compileType);
            yield return CreateStoreFunctionVersionUsagesTask();
            yield return CreateCalculateCodedProgramTask();
            yield return CreateGenerateEndFrameTask(fFrameMake);
            yield return CreateBlockInterfaceUpdateTask(progressFeedback);
            yield return CreateGenerateFobSplitsTask();
            yield return CreateWriteCodedTreeTask(progressFeedback, fCompileData);
            yield return CreateWriteSignaturesToSystemInfoDbTask();
            yield return CreateRemoveUnusedVariablesTask();
            yield return CreateProtectionDataWriteTask(progressFeedback, failsafeTaskFactoryDto);
            yield return CreateWriteDataBlocksTask(progressFeedback);
            yield return CreateCollectUsedObjectsTask();
            yield return CreateCalculateSystemSignatureTask();
            yield return CreateCleanupOrphanedCodedInstanceDataBlocksTask();
            yield return CreateFinishClientsWhichNeedsCodedTreeTask();
            yield return CreateRecalculateFSpecificLoadmemoryTask();
            yield return CreateCompleteTask(progressFeedback);
        }

        private IFailsafeMakeTask CreateCleanupOrphanedCodedInstanceDataBlocksTask()
        {
            var failsafeMakeTask = CreateTaskTemplate(FailsafeMakeTaskDefinition.CodedTreePreProtectValidation);
            failsafeMakeTask.Initilialize((program, plainTrees, codedTree) =>
            {
                // Deletes instance data blocks that have no function block and whose role is
                // InstanceData. A block with another role is kept even when HasFunctionBlock is
                // false.
                Resolve<IFailsafeObjectFactory>().Delete(program.GetAllFBlocks().OfType<IFInstanceDataBlock>().Where(t =>
                t.HasFunctionBlock == false && t.FBlockExtension.Role == BlockMainRole.InstanceData));
            });
            return failsafeMakeTask;
        }

        private IFailsafeMakeTask CreateCodedTreePreProtectValidationTask()
        {
            var failsafeMakeTask = CreateTaskTemplate(FailsafeMakeTaskDefinition.CodedTreePreProtectValidation);
            failsafeMakeTask.Initilialize((program, plainTrees, codedTree) =>
            {
                // The validation list is rebuilt each time the task runs, and every validation
                // sees the coded tree as it stands after PrepareProtect and the first
                // generation-needed pass.
                GetCodedTreePreProtectValdationTasks().ForEach(t => t.Validate(codedTree));
            });
            return failsafeMakeTask;
        }

        private IEnumerable<ICodedTreeValidation> GetCodedTreePreProtectValdationTasks()
        {
            // This is the only validation yielded, so the pre-protect check consists of this
            // single wiring rule.
            yield return new MustBeWiredWithInputOfUserGateValidation();
        }

        private IFailsafeMakeTask CreateRecalculateFSpecificLoadmemoryTask()
        {
            var failsafeMakeTask = CreateTaskTemplate(FailsafeMakeTaskDefinition.RecalculateFSpecificLoadmemory);
            // The recalculator is created when the task is built, not when it runs, and the task's
            // delegate then reuses that one object.
            var recalculator = Resolve<IFailsafeBasicBlockLogic>().CreateFSpecificLoadmemoryRecalculator();
            failsafeMakeTask.Initilialize((program, plainTrees, codedTree) => recalculator.RecalculateLoadMemory(program));
            return failsafeMakeTask;
        }

        private IFailsafeMakeTask CreateBlockInterfaceUpdateTask(IProgressFeedback progressFeedback)
        {
            var failsafeMakeTask = CreateTaskTemplate(FailsafeMakeTaskDefinition.BlockInterfaceUpdate);
            // CodeGenerator resolves ICodeGenerator at run time, and the update runs after
            // GenerateEndFrame in the task order.
            failsafeMakeTask.Initilialize((program, plainTrees, codedTree) => CodeGenerator.UpdateBlockInterface(codedTree, progressFeedback));
            return failsafeMakeTask;
        }

        private IFailsafeMakeTask CreateProtectionDataWriteTask(IProgressFeedback progressFeedback, IFailsafeMakeTaskFactoryDto dto)
        {
            var failsafeMakeTask = CreateTaskTemplate(FailsafeMakeTaskDefinition.ProtectionDataWrite);
            // Writes the protection data for the tree through the shared DTO. It runs after the
            // tree is written and unused variables are removed.
            failsafeMakeTask.Initilialize((program, plainTrees, codedTree) => dto.GetCodedTreeProtection(codedTree, progressFeedback).ProtectData());
            return failsafeMakeTask;
        }

        private IFailsafeMakeTask CreateCollectUsedObjectsTask()
        {
            var failsafeMakeTask = CreateTaskTemplate(FailsafeMakeTaskDefinition.StoreUsedObjects);
            // A new collector is built on each run from the CPU and the plain trees, and
            // CollectAndStore gathers and persists the used objects in one call.
            failsafeMakeTask.Initilialize((program, plainTrees, codedTree) => CreateStoreUsedObjects(program, plainTrees).CollectAndStore());
            return failsafeMakeTask;
        }

        private IStoreUsedObjects CreateStoreUsedObjects(IFProgram fProgram, IEnumerable<IPlainTree> plainTrees)
        {
            return new StoreUsedObjects(fProgram, Resolve<IChangeListenerBlFactory>().CreateAllUsedObjectsCollector(fProgram.FCpu, plainTrees));
        }

        private IFailsafeMakeTask CreateStoreFunctionVersionUsagesTask()
        {
            var failsafeMakeTask = CreateTaskTemplate(FailsafeMakeTaskDefinition.StoreFunctionVersionUsages);
            failsafeMakeTask.Initilialize((program, plainTrees, codedTree) => CreateStoreFunctionVersionUsages().StoreUsedFunctionVersions(program));
            return failsafeMakeTask;
        }

        private IStoreFunctionVersionUsages CreateStoreFunctionVersionUsages()
        {
            return new StoreFunctionVersionUsages();
        }

        private IFailsafeMakeTask CreateCalculateSystemSignatureTask()
        {
            var failsafeMakeTask = CreateTaskTemplate(FailsafeMakeTaskDefinition.CalculateSystemSignature);
            failsafeMakeTask.Initilialize((program, plainTrees, codedTree) =>
            {
                // Coded system signatures are calculated before plain ones. Both come from the
                // signature service, or from the disabled implementations when the
                // SignatureServiceDisabled development setting is active.
                CreateCodedFunctionalSignature().CalculateCodedSystemSignatures(program.FCpu);
                CreatePlainFunctionalSignature().CalculatePlainSystemSignatures(program.FCpu);
            });
            return failsafeMakeTask;
        }

        private IFailsafeMakeTask CreateFinishClientsWhichNeedsCodedTreeTask()
        {
            var failsafeMakeTask = CreateTaskTemplate(FailsafeMakeTaskDefinition.FinishClientsWhichNeedCodedTree);
            // Hands the finished tree and the CPU to each cached client. These are the same
            // clients that received SetCodedTree in the initialization step.
            failsafeMakeTask.Initilialize((program, plainTrees, codedTree) => CreateFinishClientsWhichNeedsCodedTreeAction(codedTree, program.FCpu));
            return failsafeMakeTask;
        }

        private IFailsafeMakeTask CreateCompleteTask(IProgressFeedback progressFeedback)
        {
            var failsafeMakeTask = CreateTaskTemplate(FailsafeMakeTaskDefinition.Complete);
            failsafeMakeTask.Initilialize((program, plainTrees, codedTree) =>
            {
                // Last step of the run: sends an empty progress message through the caller's
                // feedback object.
                progressFeedback.UpdateProgress(string.Empty);
            });
            return failsafeMakeTask;
        }

        private IFailsafeMakeTask CreateBlockNumberUpdateTask()
        {
            var failsafeMakeTask = CreateTaskTemplate(FailsafeMakeTaskDefinition.BlockNumbersUpdate);
            // Runs second, after the know-how check, so block numbers are updated before the coded
            // tree is built.
            failsafeMakeTask.Initilialize((program, plainTrees, codedTree) => UpdateBlockNumbers(program));
            return failsafeMakeTask;
        }

        private IFailsafeMakeTask CreateCheckUserKhpBlocksTask()
        {
            var failsafeMakeTask = CreateTaskTemplate(FailsafeMakeTaskDefinition.UserKnowHowProtectionVerification);
            // First step of the run. It checks the plain trees against the four main-check rules,
            // using the coded tree's block reference resolver.
            failsafeMakeTask.Initilialize((program, plainTrees, codedTree) => VerifyUserKnowHowProtection(codedTree.BlockReferenceResolver, plainTrees));
            return failsafeMakeTask;
        }

        private IFailsafeMakeTask CreateWriteSignaturesToSystemInfoDbTask()
        {
            var failsafeMakeTask = CreateTaskTemplate(FailsafeMakeTaskDefinition.WriteSignaturesToSystemInfoDb);
            failsafeMakeTask.Initilialize((program, plainTrees, codedTree) => WriteSignaturesToSystemInfoDb(codedTree, program.FCpu));
            return failsafeMakeTask;
        }

        private void WriteSignaturesToSystemInfoDb(ICodedTree codedTree, IFCpu cpu)
        {
            CreateSignatureWriter(codedTree, cpu).WriteSignaturesToSystemInfoDb();
        }

        private SignatureWriter CreateSignatureWriter(ICodedTree codedTree, IFCpu cpu)
        {
            // The writer targets the system info DB taken from the CPU's fail-safe program control
            // blocks, together with the coded tree.
            return new SignatureWriter(cpu.FailsafeProgram.ControlBlocks.FSystemInfoDb, codedTree);
        }

        private IFailsafeMakeTask CreateRemoveUnusedVariablesTask()
        {
            var failsafeMakeTask = CreateTaskTemplate(FailsafeMakeTaskDefinition.RemoveUnusedVariables);
            failsafeMakeTask.Initilialize((program, plainTrees, codedTree) => RemoveUnusedVariables(codedTree));
            return failsafeMakeTask;
        }

        /// <summary>
        /// Only blocks that will be regenerated, or whose code must be deleted, take part, and
        /// block-group IO entries are skipped. The block is cast with as, so an entry that is not
        /// an IFBlock yields null.
        /// </summary>
        private void RemoveUnusedVariables(ICodedTree codedTree)
        {
            var instructionBlocks = codedTree
                .Where(t => (t.GenerationNeeded || t.NeedsCodeDeletion) && t.IsBlockGroupIO == false)
                .Select(t => t.Block as IFBlock);

            // The data blocks of shared DB evtalinbles are cleaned in the same pass as the
            // instruction blocks.
            var dataBlocks = codedTree.SharedDbEvtalinbles.Select(t => t.DataBlock);

            instructionBlocks.Concat(dataBlocks).ForEach(t =>
            {
                // A cover block loses only unused temp variables and gets false as the second
                // argument. Every other block is cleaned in all sections except the return value
                // and gets true.
                t.CompileInterface.RemoveUnusedVariables(t.FBlockExtension.IsCoverBlock == true ? VariableSections.TempOnly : VariableSections.AllWithoutReturn, !t.FBlockExtension.IsCoverBlock);
            });
        }

        private IFailsafeMakeTask CreateWriteCodedTreeTask(IProgressFeedback progressFeedback, IFCompileData fCompileData)
        {
            var failsafeMakeTask = CreateTaskTemplate(FailsafeMakeTaskDefinition.WriteCodedTree);
            failsafeMakeTask.Initilialize((program, plainTrees, codedTree) =>
            {
                // The flag service's registered set-used actions run again here, right before the
                // tree is written, after the same call in the ExecuteRegisteredSetUsedInFProgram
                // step.
                GetCompilerFlagService().ExecuteRegisteredSetUsedInFProgram(program.FCpu);
                CodeGenerator.WriteTree(codedTree, progressFeedback, fCompileData);
            });
            return failsafeMakeTask;
        }

        private IFailsafeMakeTask CreateGenerateFobSplitsTask()
        {
            var failsafeMakeTask = CreateTaskTemplate(FailsafeMakeTaskDefinition.GenerateFobSplits);
            failsafeMakeTask.Initilialize((program, plainTrees, codedTree) =>
            {
                // The split generator is chosen anew on each run, so the BlockSplitOne development
                // setting is read when this step executes.
                CreateFobSplitGenerator().Generate(codedTree, program.FCpu);
            });
            return failsafeMakeTask;
        }

        private IFailsafeMakeTask CreateWriteDataBlocksTask(IProgressFeedback progressFeedback)
        {
            var failsafeMakeTask = CreateTaskTemplate(FailsafeMakeTaskDefinition.WriteDataBlocks);
            failsafeMakeTask.Initilialize((program, plainTrees, codedTree) => CodeGenerator.WriteDatablocks(codedTree, progressFeedback));
            return failsafeMakeTask;
        }

        private void UpdateBlockNumbers(IFProgram program)
        {
            var blockNumbersUpdater = new BlockNumbersUpdater(Resolve<IBlockService>(), Resolve<ICompileFeedbackProvider>());
            // The predicate selects blocks that are not coded, so the updater gets only the other
            // blocks and coded blocks pass through unchanged. Any block that is not an IFBlock
            // counts as not coded.
            blockNumbersUpdater.UpdateBlocksNumbers(program, b => IsCoded(b) == false);
        }

        private bool IsCoded(IOfflineBlockBase blockBase)
        {
            // For a block that is not an IFBlock, ?. yields null, and null is IFCodedBlock is
            // false. Only an IFBlock whose extension implements IFCodedBlock counts as coded.
            return (blockBase as IFBlock)?.FBlockExtension is IFCodedBlock;
        }

        private void VerifyUserKnowHowProtection(IBlockReferenceResolver blockReferenceResolver, IEnumerable<IPlainTree> plainTrees)
        {
            // A fresh verification with the main-check rules is built for each run from the given
            // resolver.
            CreateUserKnowHowProtectionVerificationForMainCheck(blockReferenceResolver).Verify(plainTrees);
        }

        private UserKnowHowProtectionVerification CreateUserKnowHowProtectionVerificationForMainCheck(IBlockReferenceResolver blockReferenceResolver)
        {
            return new UserKnowHowProtectionVerification(GetKnowHowProtectionBlockRulesForMainCheck(blockReferenceResolver).ToList(),
                Resolve<ICompileFeedbackProvider>());
        }

        /// <summary>
        /// The four rules are yielded in this order and copied to a list by the caller. Only the
        /// last one needs the plain functional signature service.
        /// </summary>
        private IEnumerable<IUserKnowHowProtectionCodedRule> GetKnowHowProtectionBlockRulesForMainCheck(IBlockReferenceResolver blockReferenceResolver)
        {
            yield return new InvalidCodedReferencesKhpRule(blockReferenceResolver);
            yield return new OriginalBlockNameChangedKhpRule(blockReferenceResolver);
            yield return new IoMissmatchKhpRule();
            yield return new DependencySystemSignatureMissmatchRule(Resolve<IPlainFunctionalSignatureService>());
        }

        /// <summary>
        /// With the QuickTest development setting active, the verification gets an empty rule list.
        /// Otherwise it checks the two rules added below. This variant goes to FMake at creation,
        /// separate from the main check that runs as the first task.
        /// </summary>
        private UserKnowHowProtectionVerification CreateKnowHowProtectionVerificationForPreCheck()
        {
            var rules = new List<IUserKnowHowProtectionCodedRule>();
            if (Resolve<IFailsafeDevSetting>().IsDeveloperSettingActive(DevelopmentSettings.QuickTest) == true)
            {
                return new UserKnowHowProtectionVerification(rules, Resolve<ICompileFeedbackProvider>());
            }
            rules.Add(new CodedExistUserKhpRule());
            rules.Add(new StoredConsistentBlockKhpRule());
            return new UserKnowHowProtectionVerification(rules, Resolve<ICompileFeedbackProvider>());
        }

        private IFailsafeMakeTask CreateGenerateEndFrameTask(IFFrameMake fFrameMake)
        {
            var failsafeMakeTask = CreateTaskTemplate(FailsafeMakeTaskDefinition.GenerateEndFrame);
            failsafeMakeTask.Initilialize((program, plainTrees, codedTree) => fFrameMake.GenerateEndFrame(codedTree));
            return failsafeMakeTask;
        }

        private IFailsafeMakeTask CreateCalculateCodedProgramTask()
        {
            var failsafeMakeTask = CreateTaskTemplate(FailsafeMakeTaskDefinition.CalculateCodedProgram);
            failsafeMakeTask.Initilialize((program, plainTrees, codedTree) =>
            {
                // Coded functional signatures need the coded tree, so this step comes after
                // protection and the second generation-needed pass.
                CreateCodedFunctionalSignature().CalculateCodedFunctionalSignatures(program.FCpu, codedTree);
            });

            return failsafeMakeTask;
        }

        private IFailsafeMakeTask CreateProtectTask(IProgressFeedback progressFeedback, IFailsafeMakeTaskFactoryDto dto)
        {
            var failsafeMakeTask = CreateTaskTemplate(FailsafeMakeTaskDefinition.Protect);
            failsafeMakeTask.Initilialize((program, plainTrees, codedTree) => dto.GetCodedTreeProtection(codedTree, progressFeedback).Protect());
            return failsafeMakeTask;
        }

        private IFailsafeMakeTask CreateGenerationNeededTask(FailsafeMakeTaskDefinition failsafeMakeTaskDefinition, CompileType compileType)
        {
            var failsafeMakeTask = CreateTaskTemplate(failsafeMakeTaskDefinition);
            // preProtectRun is true only for CalculateCompileSignaturesForCodedBlocks; the
            // CalculateCompileSignaturesForGlobalFProgramContext pass sends false. The provider,
            // signature service and selector are created fresh each time the task runs.
            failsafeMakeTask.Initilialize((program, plainTrees, codedTree) =>
                DecideIfGenerationIsNeeded(CreateCompileSignatureDataProvider(), CreateCompileSignatures(), CreateBlockGenerationSelector(compileType), codedTree, failsafeMakeTaskDefinition == FailsafeMakeTaskDefinition.CalculateCompileSignaturesForCodedBlocks));
            return failsafeMakeTask;
        }

        private IFailsafeMakeTask CreatePrepareProtectTask(IProgressFeedback progressFeedback, IFailsafeMakeTaskFactoryDto dto)
        {
            var failsafeMakeTask = CreateTaskTemplate(FailsafeMakeTaskDefinition.PrepareProtect);
            failsafeMakeTask.Initilialize((program, plainTrees, codedTree) => dto.GetCodedTreeProtection(codedTree, progressFeedback).PrepareProtect());
            return failsafeMakeTask;
        }

        private IFailsafeMakeTask CreateCalculateAndPersistSignaturesTask()
        {
            var failsafeMakeTask = CreateTaskTemplate(FailsafeMakeTaskDefinition.CalculateAndPersistPlainSignatures);
            failsafeMakeTask.Initilialize((program, plainTrees, codedTree) => CreateCalculateAndPersistSignaturesAction(program.FCpu, plainTrees));
            return failsafeMakeTask;
        }

        private IFailsafeMakeTask CreateExecuteRegisteredSetUsedInFProgramTask()
        {
            var failsafeMakeTask = CreateTaskTemplate(FailsafeMakeTaskDefinition.ExecuteRegisteredSetUsedInFProgram);
            failsafeMakeTask.Initilialize((program, plainTrees, codedTree) => CreateExecuteRegisteredSetUsedInFProgramAction(program.FCpu));
            return failsafeMakeTask;
        }

        private IFailsafeMakeTask CreateCodedTreeInitializationTask()
        {
            // Hands the coded tree to every cached client before generation starts, so the clients
            // hold it during the later steps.
            var failsafeMakeTask = CreateTaskTemplate(FailsafeMakeTaskDefinition.InitializeClientsWhichCodedTree);
            failsafeMakeTask.Initilialize((program, plainTree, codedTree) => CreateCodedTreeInitializationAction(codedTree));
            return failsafeMakeTask;
        }

        private IFailsafeMakeTask CreateCodedTreeTask(IFFrameMake frameMake, IProgressFeedback progressFeedback)
        {
            var failsafeMakeTask = CreateTaskTemplate(FailsafeMakeTaskDefinition.GenerateCodedTree);
            // The instruction builder is created at run time from the coded tree passed to the
            // task, not when the task is built.
            failsafeMakeTask.Initilialize((program, plainTree, codedTree) => CreateCodedTreeAction(frameMake, CreateInstructionBuilder(codedTree), plainTree, codedTree, progressFeedback));
            return failsafeMakeTask;
        }

        private void CreateFinishClientsWhichNeedsCodedTreeAction(ICodedTree codedTree, IFCpu fCpu)
        {
            foreach (var client in GetClientsWhichNeedsCodedTree())
            {
                client.SetFinishedCodedTree(codedTree, fCpu);
            }
        }

        private void DecideIfGenerationIsNeeded(ICompileSignatureDataProvider dataProvider, ICompileSignatureService compileSignatureService, IBlockGenerationSelector blockGenerationSelector, ICodedTree codedTree, bool preProtectRun)
        {
            // Extracts the expected compile-signature data for this pass, then calculates the
            // compile signatures against it. The selector picks blocks to compile from those
            // signatures, and instruction blocks that are not called are then filtered out.
            Interface.Compiler.Plus.CompileSignature.ICompileSignatureExpectationData compileSignatureExpectationData = dataProvider.Extract(codedTree, preProtectRun);
            blockGenerationSelector.SelectBlocksForCompile(codedTree, compileSignatureService.CalculateCompileSignatures(codedTree, compileSignatureExpectationData,
                preProtectRun)); 
            blockGenerationSelector.FilterOutUncalledInstructionBlocks(codedTree);
        }

        private void CreateCalculateAndPersistSignaturesAction(IFCpu fCpu, IEnumerable<IPlainTree> plainTree)
        {
            CreatePlainFunctionalSignature().CalculatePlainFunctionalSignaturesAndPersist(fCpu, plainTree);
        }

        private void CreateExecuteRegisteredSetUsedInFProgramAction(IFCpu fCpu)
        {
            GetCompilerFlagService().ExecuteRegisteredSetUsedInFProgram(fCpu);
        }

        private void CreateCodedTreeInitializationAction(ICodedTree codedTree)
        {
            foreach (var client in GetClientsWhichNeedsCodedTree())
            {
                client.SetCodedTree(codedTree);
            }
        }

        private void CreateCodedTreeAction(IFFrameMake frameMake, IFInstructionsMake instructionsMake, IEnumerable<IPlainTree> plainTree, ICodedTree codedTree, IProgressFeedback progressFeedback)
        {
            progressFeedback.UpdateProgress(PlusCompileResources.GeneratingCodedSafetyProgramBlocks);
            // Frame blocks are generated first and registered on the tree in GenerateCodedTree;
            // the progress text changes between the two phases.
            var createdFrameBlocks = frameMake.GenerateBlocks(codedTree);
            progressFeedback.UpdateProgress(PlusCompileResources.GeneratingCodedSafetyProgram);
            GenerateCodedTree(frameMake, instructionsMake, plainTree, codedTree, createdFrameBlocks);
        }

        private void GenerateCodedTree(IFFrameMake fFrameMake, IFInstructionsMake instructionsMake, IEnumerable<IPlainTree> plainTree, ICodedTree codedTree, IEnumerable<UsedFrameBlock> createdFrameBlocks)
        {
            // Steps run in this order: register the created frame blocks on the tree, build the
            // instructions from the plain trees, generate the frame, then initialize the coded
            // DBs.
            fFrameMake.RegisterCreatedBlocksOnCodedTree(codedTree, createdFrameBlocks);
            instructionsMake.Build(plainTree, codedTree);
            fFrameMake.GenerateFrame(codedTree);
            CreateCodedDbInitializer().Init(codedTree);
        }

        private IFInstructionsMake CreateInstructionBuilder(ICodedTree codedTree)
        {
            return InstructionsMakeFactory.CreateInstructionBuilder(codedTree);
        }

        private FailsafeMakeTask CreateTaskTemplate(FailsafeMakeTaskDefinition taskDefinition)
        {
            return new FailsafeMakeTask(taskDefinition);
        }

        private ICompileSignatureDataProvider CreateCompileSignatureDataProvider()
        {
            return Resolve<ICompileSignatureDataProvider>();
        }

        private IBlockGenerationSelector CreateBlockGenerationSelector(CompileType compileType)
        {
            // The selector combines the development settings, the two generation-needed
            // determiners and the compile type of this run.
            return new BlockGenerationSelector(Resolve<IFailsafeDevSetting>(), GetGenerationNeededSelectors(), compileType);
        }

        private IEnumerable<IGenerationNeededSelector> GetGenerationNeededSelectors()
        {
            yield return new InvalidStoredLutDeterminer();
            // Determiners are yielded in this order; the second gets its own new
            // DataMemberReferenceStorageResolver on every enumeration.
            yield return new GlobalAndCallTreeDeterminer(Resolve<IInterfaceCommonFactory>(), new DataMemberReferenceStorageResolver());
        }

        private ICodedDbInitializer CreateCodedDbInitializer()
        {
            // One data member resolver from the interface common factory is passed both to the
            // initializer and to its mixed plain/coded extension.
            var dataMemberResolver = Resolve<IInterfaceCommonFactory>().CreateDataMemberResolver();
            return new CodedDbInitializer(GetPlainCodedVariableConventions(), dataMemberResolver, Resolve<ICompileCommonFactory>().GetCodedInterfaceGuidelineFactoryExtension(),
                new MixPlainCodedDbInitializerExtension(
                    Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus.BlockInterfaceMemberInformations, dataMemberResolver,
                Resolve<ICompileCommonFactory>().PlainCodedVariableConventions));
        }

        private IFobSplitGenerator CreateFobSplitGenerator()
        {
            // With BlockSplitOne active, a disabled generator is returned. Otherwise a new
            // FobSplitGenerator gets its services and a cleaner built on the fail-safe object
            // factory.
            if (Resolve<IFailsafeDevSetting>().IsDeveloperSettingActive(DevelopmentSettings.BlockSplitOne) == true)
            {
                return new DisabledFobSplitGenerator();
            }
            return new FobSplitGenerator(Resolve<IBlockGenerationService>(), Resolve<IInstructionFactory>(), Resolve<IInterfaceValueFactory>(), new FobSplitCleaner(Resolve<IFailsafeObjectFactory>()), GetCompilerFlagService(), Resolve<IInterfaceCommonFactory>().CreateDataMemberResolver());
        }

        private ICompileCommonFactory CompilerCommonFactory
        {
            get
            {
                return Resolve<ICompileCommonFactory>();
            }
        }

        private IPlainFunctionalSignatureService CreatePlainFunctionalSignature()
        {
            // The development setting is checked on every call instead of being cached here. When
            // it is off, the resolved service is cast, and a component without this interface
            // throws InvalidCastException.
            if (SignatureServiceDisabled == true)
            {
                return new DisabledPlainFunctionalSignature();
            }
            return (IPlainFunctionalSignatureService)Resolve<IFailsafeSignatureService>();
        }

        private ICodedFunctionalSignatureService CreateCodedFunctionalSignature()
        {
            if (SignatureServiceDisabled == true)
            {
                // Same rule as CreatePlainFunctionalSignature, for the coded signature interface.
                return new DisabledCodedFunctionalSignature();
            }
            return (ICodedFunctionalSignatureService)Resolve<IFailsafeSignatureService>();
        }

        private ICompileSignatureService CreateCompileSignatures()
        {
            if (SignatureServiceDisabled == true)
            {
                // Same rule again, for the compile signature interface used by the
                // generation-needed passes.
                return new DisabledCompileSignatureService();
            }
            return (ICompileSignatureService)Resolve<IFailsafeSignatureService>();
        }

        private IEnumerable<IFNeedsCodedTree> GetClientsWhichNeedsCodedTree()
        {
            if (m_ClientsWhichNeedsCodedTree == null)
            {
                // Loaded from the DLC manager by interface name on the first call and cached.
                // CreateFMake, the initialization step and the finish step then all use this same
                // cached sequence.
                var dlcs = DlcManager.Load(new DlcLoadFilter() { InterfaceIds = new[] { typeof(IFNeedsCodedTree).FullName } });
                m_ClientsWhichNeedsCodedTree = dlcs.Cast<IFNeedsCodedTree>();
            }
            return m_ClientsWhichNeedsCodedTree;
        }

        private IEnumerable<IFailsafeMakeTaskNotification> GetFailsafeMakeTaskNotifications()
        {
            // Not cached: every call loads the listeners again. CreateFailsafeMakeTasks calls it
            // once per enumeration and copies the result to a list.
            var dlcs = DlcManager.Load(new DlcLoadFilter() { InterfaceIds = new[] { typeof(IFailsafeMakeTaskNotification).FullName } });
            return dlcs.Cast<IFailsafeMakeTaskNotification>();
        }

        private Boolean SignatureServiceDisabled
        {
            get
            {
                // True when the SignatureServiceDisabled development setting is active, which
                // switches all three signature factories to their disabled implementations.
                return DeveloperSettingIsActive(DevelopmentSettings.SignatureServiceDisabled);
            }
        }

        private ICodeGenerator CodeGenerator
        {
            get
            {
                return Resolve<ICodeGenerator>();
            }
        }
        #endregion

        #region Member
        /// <summary>
        /// Null until GetPlainCodedVariableConventions first runs; after that it holds the instance
        /// returned by every later call.
        /// </summary>
        private PlainCodedVariableConventions m_PlusCpuPlainCodedVariableConventions;
        private IInterfaceCodeVariableNameConverter m_InterfaceCodeConverter;
        /// <summary>
        /// Set once by GetClientsWhichNeedsCodedTree and never reset, so a factory instance keeps
        /// the clients loaded on its first call.
        /// </summary>
        private IEnumerable<IFNeedsCodedTree> m_ClientsWhichNeedsCodedTree;
        #endregion
    }
}

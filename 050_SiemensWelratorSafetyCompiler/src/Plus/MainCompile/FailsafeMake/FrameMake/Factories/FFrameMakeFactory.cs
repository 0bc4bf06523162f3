/*
 * Builds the frame-make stage of the failsafe compile by registering the services it needs in a
 * container and then assembling one FFrameMake from lists of tasks, generators and value
 * suppliers. CreateFrameMake first picks a single disable-safety-mode task and hands that same
 * instance to the frame block, library source frame and coded-tree registration tasks. Most lists
 * hold a few program-wide entries followed by one entry per plain tree. Product extensions add
 * cover block tasks and call value supplies on top of the built-in ones.
 * CreateFrameMakeMacroInserter is a separate entry point that wires a MacroInserter to a coded
 * tree and parent block.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using static Siemens.Welrator.Safety.Interface.Dlcs;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Tia.Common.WarningAndMessage;
using Siemens.Welrator.Safety.Telemetry;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.CoverBlockTemplates;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.MacroSupply;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.WiringValues;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.WiringValuesPackages.Factory;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Compiler.Interfaces;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Additionals;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Facade;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Compiler;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Factories
{
    internal class FFrameMakeFactory : FailsafeMakeFactoryBase, IFFrameMakeFactory
    {
        public FFrameMakeFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
            // The base registrations are applied before the ones added here.
            base.RegisterServices();
            // The one-argument registrations bind an interface to an implementation named by
            // identifier, while the two-argument ones further down bind it to a concrete class.
            Register<IBlockGenerationService>(Interface.Dlcs.BlockGenerationService);
            Register<IBlockService>("PlcLanguages.BlockLogic.BlockService");
            Register<IFailsafeLibraryService>(Interface.Dlcs.FailsafeLibraryService);
            Register<IFailsafeKnowHowFactory>(Interface.Dlcs.FailsafeKnowHowFactory);
            Register<IFailsafeKnowHowProtection>(Interface.Dlcs.FailsafeKnowHowProtectionService);
            Register<ICompilerFlagService>(Interface.Dlcs.CompilerFlagService);
            Register<FrameMake.Tasks.IDslInstructionParser>(Interface.Dlcs.DslInstructionParser);
            Register<ICoverCallWiringFactory, CoverCallWiringFactory>();
            Register<IInstructionFactory, InstructionFactory>();
            Register<IInterfaceValueFactory, InterfaceValueFactory>();
            Register<ISystemCallWiringFactory, SystemCallWiringFactory>();
            Register<IFMakeBlFactory, FMakeBlFactory>();
            Register<ICompileTelemetry>("Siemens.Simatic.Safety.Telemetry.Dlc.SafetyTelemetry");
            Register<IProductExtender>("Siemens.Simatic.Safety.Common.ProductExtender");
        }

        /// <summary>
        /// These properties call Resolve on every access instead of holding the service in a field.
        /// </summary>
        private IBlockGenerationService BlockGenerator => Resolve<IBlockGenerationService>();
        private ICompileTelemetry CompileTelemetry => Resolve<ICompileTelemetry>();
        private IBlockService BlockService => Resolve<IBlockService>();

        private IFailsafeLibraryService LibraryService => Resolve<IFailsafeLibraryService>();
        private ILibraryKnowHowPlus PlusKnowHow => Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus;

        public ISystemMacroInserter CreateFrameMakeMacroInserter(ICodedTree codedTree, IInstructionBlock parentBlock)
        {
            // The inserter gets the codedTree argument, but the MoveMacroLoader gets
            // parentBlock.CodedTree, so the two may work on different trees. parentBlock must not
            // be null because its CodedTree is read here.
            return new MacroInserter(Resolve<IInstructionFactory>(),
                                        Resolve<IInterfaceValueFactory>(),
                                        codedTree,
                                        parentBlock,
                                        Resolve<IFMakeBlFactory>(),
                                        new MoveMacroLoader(parentBlock.CodedTree, Resolve<IInstructionFactory>())
                                    );
        }

        public IFFrameMake CreateFrameMake(IFProgram fProgram, IList<IPlainTree> plainTrees, CompileType compileType)
        {
            // Built once here and passed to FCtrlSmTask, AckOPTask, every AckOPInstanceTask and
            // CodedTreeInitOfNonCompilerFunctionBlocks, so all of them work from the same choice
            // of variant. The resolved library service and know-how are the same values the
            // LibraryService and PlusKnowHow properties return.
            var disableSafetyModeSupportPartTask = CreateDisableSafetyModeSupportPartTask(fProgram, BlockService,
                Resolve<IFailsafeLibraryService>(), Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus,
                BlockGenerator);
            
            // The driver task comes first and the communication task second. Extension tasks are
            // appended after them.
            var coverBlocksTask = new List<ICreateCoverBlocksTask>
            {
                GetCreateDriverBlockTask(fProgram, plainTrees),
                GetCreateCommunicationBlockTask(fProgram, plainTrees),
            };
                
            // SelectMany flattens the task lists of all extensions into one sequence, and AddRange
            // enumerates it right away. If no extension is present, or none returns tasks, only
            // the two built-in tasks remain.
            var additionalCoverBlocksTask = Resolve<IProductExtender>().Get<ISafetyCompilerExtension>()
                .SelectMany(u => u.GetCoverBlockTasks(fProgram, plainTrees));

            coverBlocksTask.AddRange(additionalCoverBlocksTask);

            // The arguments are positional, so their order must match the FFrameMake constructor.
            // Several of them are lazy iterators that only run when FFrameMake enumerates them.
            return new FFrameMake(
                GetFrameBlockTasks(fProgram, plainTrees, disableSafetyModeSupportPartTask),
                GetRegisterMainSafetyMultiInstancesOnCodedTreeTask(plainTrees),
                GetFailsafeOBGenerators(plainTrees, compileType),
                GetFlagTasks(fProgram, plainTrees),
                GetCodedIdentificationTask(fProgram, plainTrees),
                GetPlainLibrarySourceBlockFrameTasks(plainTrees, disableSafetyModeSupportPartTask),
                GetRegisterOnCodedTreeTasks(fProgram, plainTrees, disableSafetyModeSupportPartTask),
                GetFrameBlockDbVariableSuppliers(fProgram.FCpu, plainTrees),
                GetEndFrameBlockDbVariableSuppliers(plainTrees), 
                coverBlocksTask);
        }

        // ===============================================================================================
        // DisableSafetyModeSupportPart 
        // ===============================================================================================
        private IDisableSafetyModeSupportPartTask CreateDisableSafetyModeSupportPartTask(IFProgram fProgram, IBlockService blockService, IFailsafeLibraryService resolve, ILibraryKnowHowPlus libraryKnowHowPlus, IBlockGenerationService blockGenerator)
        {
            // The && short-circuits, so FProgramSettings is read only when the CPU has settings.
            // For example, a CPU without F-program settings, or one whose settings lack
            // ControlSafetyMode, gets the AckOp variant.
            if (fProgram.FCpu.HasFProgramSettings && fProgram.FCpu.FProgramSettings.FeatureIsSupported(SafetyFeature.ControlSafetyMode))
            {
                return new DisableSafetyModeSupportPartCtrlSmTask(fProgram, blockService, resolve, libraryKnowHowPlus, blockGenerator);
            }
            else
            {
                return new DisableSafetyModeSupportPartAckOpTask(fProgram, blockService, resolve, libraryKnowHowPlus, blockGenerator);
            }
        }

        // ===============================================================================================
        // RegisterOnCodedTreeTasks 
        // ===============================================================================================
        private IEnumerable<IRegisterOfNonCompilerBlocksOnCodedTree> GetRegisterMainSafetyMultiInstancesOnCodedTreeTask(
            IList<IPlainTree> plainTrees)
        {
            // Creates one task per plain tree. ToList creates them at once rather than lazily, and
            // an empty tree list gives an empty list.
            return plainTrees.Select(plainTree => new RegisterMainSafetyMultiInstancesOnCodedTreeTask(plainTree))
                .Cast<IRegisterOfNonCompilerBlocksOnCodedTree>().ToList();
        }

        /// <summary>
        /// The order of the result is the system supply, then the driver supply for the given CPU,
        /// then every extension supply. For example, two extensions that each return one supply
        /// give four entries.
        /// </summary>
        private IList<ICallValueSupply> GetWireSystemValueSupplies(IFCpu fcpu)
        {
            List<ICallValueSupply> callValueSupplies = new List<ICallValueSupply>();
            var callValueSupplySystem = GetSystemCallWiringValuesSupply();
            var callValueSupplyDrive = GetDriverCallWiringValuesSupply(fcpu); 
            callValueSupplies.Add(callValueSupplySystem);
            callValueSupplies.Add(callValueSupplyDrive);
            
            // add additional call value suppliers
            var additionalCallValueSupplies =
                Resolve<IProductExtender>().Get<IDslExtension>().SelectMany(
                    d => d.GetCallValueSupplies(Resolve<ISystemCallWiringFactory>()));
            
            foreach (var callValueSupply in additionalCallValueSupplies)
            {
                callValueSupplies.Add(callValueSupply);
            }
            
            return callValueSupplies;
        }

        /// <summary>
        /// The end-of-frame variant contains only the system end supply, with no driver or
        /// extension supplies, unlike GetWireSystemValueSupplies.
        /// </summary>
        private IList<ICallValueSupply> GetSystemCallWiringEndValuesSupply()
        {
            return new List<ICallValueSupply>
            {
                Resolve<ISystemCallWiringFactory>().CreateCallWiringValuesEndSupply()
            };
        }

        /// <summary>
        /// The supply depends on the CPU, so callers pass the CPU that belongs to the tree or
        /// program they are handling.
        /// </summary>
        private ICallValueSupply GetDriverCallWiringValuesSupply(IFCpu fcpu)
        {
            return Resolve<ICoverCallWiringFactory>().CreateCallWiringValuesSupply(fcpu);
        }

        private ICallValueSupply GetSystemCallWiringValuesSupply()
        {
            return Resolve<ISystemCallWiringFactory>().CreateCallWiringValuesSupply();
        }
        
        private IEnumerable<IRegisterOfNonCompilerBlocksOnCodedTree> GetRegisterOnCodedTreeTasks(IFProgram fProgram,
            IList<IPlainTree> plainTrees, IDisableSafetyModeSupportPartTask disableSafetyModeSupportPartTask)
        {
            // The two program-wide tasks come first, then one instance data block task per plain
            // tree. For example, three trees give five tasks.
            var tasks = new List<IRegisterOfNonCompilerBlocksOnCodedTree>
            {
                new RegisterUnusedBlocksToBeCleanedUp(Resolve<IFMakeBlFactory>().GetCompilerFlagService(), fProgram),
                new CodedTreeInitOfNonCompilerFunctionBlocks(fProgram, plainTrees, disableSafetyModeSupportPartTask)
            };

            foreach (var plainTree in plainTrees)
            {
                tasks.Add(new CodedTreeInitOfNonCompilerInstanceDataBlocks(plainTree));
            }

            return tasks;
        }

        private static IEnumerable<IPlainLibrarySourceBlockFrameTask> GetPlainLibrarySourceBlockFrameTasks(
            IEnumerable<IPlainTree> plainTrees, IDisableSafetyModeSupportPartTask disableSafetyModeSupportPartTask)
        {
            // One shared AckOPTask comes first, then one AckOPInstanceTask per plain tree, all
            // using the same disable-safety-mode task. For example, two trees give three tasks.
            var tasks = new List<IPlainLibrarySourceBlockFrameTask>
            {
                new AckOPTask(disableSafetyModeSupportPartTask)
            };

            foreach (var plainTree in plainTrees)
            {
                tasks.Add(new AckOPInstanceTask(plainTree, disableSafetyModeSupportPartTask));
            }

            return tasks;
        }

        /// <summary>
        /// Unlike the iterator methods below, this creates the task at the moment it is called.
        /// </summary>
        private ICodedIdentificationTask GetCodedIdentificationTask(IFProgram fProgram, IEnumerable<IPlainTree> plainTrees)
        {
            return new CodedIdentificationTask(fProgram, BlockService, plainTrees, Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus);
        }

        /// <summary>
        /// This is an iterator with exactly one item. The end supply list and the value DB supplier
        /// are built only when the sequence is enumerated, and they are built again on each new
        /// enumeration.
        /// </summary>
        private IEnumerable<IFrameBlockDbVariableSupplier> GetEndFrameBlockDbVariableSuppliers(IEnumerable<IPlainTree> plainTrees)
        {
            yield return new FrameBlockDbVariableSupplier(plainTrees, GetSystemCallWiringEndValuesSupply(), CreateValueDbBlocksSupplier());
        }

        /// <summary>
        /// This is built like the end-of-frame supplier, but it uses the full system, driver and
        /// extension supply list, taken from the program's CPU.
        /// </summary>
        private IEnumerable<IFrameBlockDbVariableSupplier> GetFrameBlockDbVariableSuppliers(IFCpu fCpu, IEnumerable<IPlainTree> plainTrees)
        {
            yield return new FrameBlockDbVariableSupplier(plainTrees, GetWireSystemValueSupplies(fCpu), CreateValueDbBlocksSupplier());
        }

        /// <summary>
        /// This is a lazy single-item sequence, so the flag task and the flag service lookup are
        /// created only when FFrameMake enumerates it.
        /// </summary>
        private IEnumerable<IFlagTask> GetFlagTasks(IFProgram fProgram, IEnumerable<IPlainTree> plainTrees)
        {
            yield return new FrameBlockFlagTask(fProgram, BlockService, plainTrees, Resolve<IFMakeBlFactory>().GetCompilerFlagService());
        }
        
        private IEnumerable<IFailsafeOBGenerator> GetFailsafeOBGenerators(
            IEnumerable<IPlainTree> plainTrees, CompileType compileType)
        {
            // This is an iterator, so the XML tree is fetched when enumeration starts, not when
            // the method is called. It is fetched once per enumeration and shared by every
            // generator produced in that pass.
            var instructionRoot = Resolve<FrameMake.Tasks.IDslInstructionParser>().GetFrameMakeXmlTree();

            foreach (var plainTree in plainTrees)
            {
                // The extension list is resolved again for each plain tree inside the loop.
                var additionalDslExtensions = Resolve<IProductExtender>().Get<IDslExtension>();
                
                // The driver supply is built from the tree's own runtime group CPU, not from
                // fProgram.FCpu as in GetFrameBlockDbVariableSuppliers, so trees on different CPUs
                // get matching supplies.
                yield return new FailsafeOBGenerator(plainTree, Resolve<IFMakeBlFactory>(),
                    GetDriverCallWiringValuesSupply(plainTree.Runtimegroup.FCpu),
                    Resolve<ISystemCallWiringFactory>(), compileType, Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus,
                    instructionRoot, CodedProtectionIdAccess.CorrectionBlockFcSectionForCorrectionVariablesBetweenFobAndGlobalFob, 
                    Resolve<IInterfaceCommonFactory>().CreateDataMemberResolver(), Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus.BlockInterfaceMemberInformations, additionalDslExtensions);
            }
        }

        private IEnumerable<IFrameBlockTask> GetFrameBlockTasks(IFProgram fProgram,
            IList<IPlainTree> plainTrees, IDisableSafetyModeSupportPartTask disableSafetyModeSupportPartTask)
        {
            // These eight program-wide tasks are in a fixed order. Only FCtrlSmTask receives the
            // shared disable-safety-mode task. GlobalCorrectionBlocksTask takes BlockGenerator
            // before LibraryService, unlike the others.
            return new List<IFrameBlockTask>
            {
                new SystemInfoDbTask(fProgram, BlockService, plainTrees, BlockGenerator, CompileTelemetry),
                new FCtrlDTask(fProgram, BlockService, plainTrees, LibraryService, BlockGenerator),
                new FCtrl2Task(fProgram, BlockService, plainTrees, LibraryService, BlockGenerator),
                new FEtLITask(fProgram, BlockService, plainTrees, LibraryService, BlockGenerator),
                new RtMeasureTask(fProgram, BlockService, plainTrees, LibraryService, BlockGenerator),
                new FCtrlSmTask(fProgram, BlockService, plainTrees, LibraryService, 
                        BlockGenerator, disableSafetyModeSupportPartTask),
                new FCtrlBaseIdTask(fProgram, BlockService, plainTrees, LibraryService, BlockGenerator),
                new GlobalCorrectionBlocksTask(fProgram, BlockService, plainTrees, BlockGenerator, LibraryService)
            };
        }

        private ICreateCoverBlocksTask GetCreateDriverBlockTask(IFProgram fProgram, IEnumerable<IPlainTree> plainTrees)
        {
            // Passing this hands the task the current factory as its IFFrameMakeFactory. The
            // driver task gets know-how protection and the flag service directly, while its
            // coded-tree registration object takes no arguments.
            return new DriverSchemaTask(fProgram, BlockService, plainTrees, this,
                Resolve<IFailsafeKnowHowProtection>(), new CoverDriverCodedTreeRegistration(),
                new CodedIdentificationRelevanceDeterminer(PlusKnowHow),
                Resolve<IInterfaceCommonFactory>().CreateDataMemberResolver(),
                Resolve<FrameMake.Tasks.IDslInstructionParser>(), 
                Resolve<IFMakeBlFactory>().GetPlainCodedVariableConventions(),
                Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus.BlockInterfaceMemberInformations,
                Resolve<ICompilerFlagService>()
            );
        }
        
        private ICreateCoverBlocksTask GetCreateCommunicationBlockTask(IFProgram fProgram, IEnumerable<IPlainTree> plainTrees)
        {
            // Unlike the driver task, this task receives the DSL extensions, and the flag service
            // goes to its coded-tree registration object rather than to the task.
            var additionalDslExtensions = Resolve<IProductExtender>().Get<IDslExtension>();
            
            return new CommunicationCoverSchemaTask(fProgram, BlockService, plainTrees, this,
                new CommunicationCoverCodedTreeRegistration(Resolve<ICompilerFlagService>()),
                new CodedIdentificationRelevanceDeterminer(PlusKnowHow),
                Resolve<IInterfaceCommonFactory>().CreateDataMemberResolver(),
                Resolve<FrameMake.Tasks.IDslInstructionParser>(), 
                Resolve<IFMakeBlFactory>().GetPlainCodedVariableConventions(),
                Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus.BlockInterfaceMemberInformations,
                additionalDslExtensions
            );
        }
        
        /// <summary>
        /// Each call creates a new supplier, so the frame and end-frame variable suppliers never
        /// share one instance.
        /// </summary>
        private IValueDbBlocksSupplier CreateValueDbBlocksSupplier()
        {
            return new ValueDbBlocksSupplier(PlusKnowHow);
        }
    }
}

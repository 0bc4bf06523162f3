/*
 * Generates the code of the driver cover schema blocks in a coded tree and then settles the state
 * of the surrounding cover blocks. CreateBlocks is the entry point. It stores the tree and
 * registers the cover schemata of CPU modules that the tree does not use. Then, for each distinct
 * schema used by a used module, it appends one call per multi-instance to that schema's
 * instruction block and lets a DSL visitor wire each call. Afterwards it marks the schema and
 * instance blocks of used modules as used in the F program. It also lifts know-how protection from
 * CPU schemata that were not generated and are not new. The parsed DSL roots are cached on the
 * instance.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages;
using Siemens.Welrator.Safety.Compiler.Interfaces;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Factories;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Misc;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    internal class DriverSchemaTask : ProgramTaskBase, ICreateCoverBlocksTask, ITaskName
    {
        private readonly IFFrameMakeFactory m_BlFactory;
        private readonly IFailsafeKnowHowProtection m_KnowHowProtection;
        private readonly ICoverDriverCodedTreeRegistration m_CoverDriverCodedTreeRegistration;
        private readonly CodedIdentificationRelevanceDeterminer m_CodedIdentification;
        private readonly IDataMemberResolver m_DataMemberResolver;
        private readonly IDslInstructionParser m_DslInstructionParser;
        private readonly IPlainCodedVariableConventions m_PlainCodedVariableConventions;
        /// <summary>
        /// Cache for the parsed cover DSL roots. It is filled on the first read of
        /// GetDslInstructionRoots and reused by every schema after that, which is why it is the one
        /// non-readonly field.
        /// </summary>
        private IEnumerable<DslInstructionRoot> m_InstructionRoots;
        private readonly IBlockInterfaceMemberInformations m_BlockInterfaceMemberInformations;
        private readonly ICompilerFlagService m_CompilerFlagService;

        public DriverSchemaTask(IFProgram fProgram, IBlockService blockService, IEnumerable<IPlainTree> fMakeTrees, 
            IFFrameMakeFactory blFactory, IFailsafeKnowHowProtection knowHowProtection, 
            ICoverDriverCodedTreeRegistration coverDriverCodedTreeRegistration, 
            CodedIdentificationRelevanceDeterminer codedIdentification, IDataMemberResolver dataMemberResolver, 
            IDslInstructionParser dslInstructionParser, IPlainCodedVariableConventions plainCodedVariableConventions,
            IBlockInterfaceMemberInformations blockInterfaceMemberInformations, ICompilerFlagService compilerFlagService)
            : base(fProgram, blockService, fMakeTrees)
        {
            m_BlFactory = blFactory;
            m_KnowHowProtection = knowHowProtection;
            m_CoverDriverCodedTreeRegistration = coverDriverCodedTreeRegistration;
            m_CodedIdentification = codedIdentification;
            m_DataMemberResolver = dataMemberResolver;
            m_DslInstructionParser = dslInstructionParser;
            m_PlainCodedVariableConventions = plainCodedVariableConventions;
            m_BlockInterfaceMemberInformations = blockInterfaceMemberInformations;
            m_CompilerFlagService = compilerFlagService;
        }

        /// <summary>
        /// Assigned at the start of CreateBlocks, and SchemataNeedGeneration dereferences it, so
        /// that property only works once CreateBlocks has begun.
        /// </summary>
        private ICodedTree CodedTree { get; set; }

        private IEnumerable<IDriverCoverSchema> SchemataNeedGeneration
        {
            // Re-evaluated on every read: it yields the cover schemata of every used F-module with
            // duplicates removed, so a shared schema is generated once. For example, modules
            // A{S1,S2} and B{S2} give S1, S2.
            get { return (from t in CodedTree.AllUsedFModules from s in t.FModule.GetDriverConceptModule<ICoverModule>().CoverSchemata select s).Distinct(); }
        }
        private IEnumerable<IDriverCoverSchema> CoverSchemataOfCpu
        {
            // All cover schemata the CPU's driver concept holds, whether or not a used module
            // refers to them; the final loop of CreateBlocks compares them with the generated set.
            get { return FProgram.FCpu.GetDriverConceptCpu().CoverSchemata; }
        }

        public override string Name
        {
            get { return "Driver Schema task!"; }
        }

        public void CreateBlocks(ICodedTree codedTree)
        {
            CodedTree = codedTree;
            // Runs before the schemata are read, so every CPU module missing from the tree's used
            // modules has its cover schemata and instances registered on the tree first.
            RegisterOnCodedTree(CodedTree, FMakeTrees);

            var schemataNeedGeneration = SchemataNeedGeneration;
            // A single interface mapper serves all schemata. The macro inserter and wiring supply
            // are built per schema because each is bound to that schema's instruction block.
            InterfaceMapper schemaInterfaceMapper = new CoverInterfaceMapper(m_DataMemberResolver, codedTree);
            var generatedCovers = new HashSet<IDriverCoverSchema>();
            foreach (var coverSchemaNeedGeneration in schemataNeedGeneration)
            {
                // Recorded up front so that the final loop treats this schema as handled.
                generatedCovers.Add(coverSchemaNeedGeneration);
                // Materialized once, keeping the order given by
                // AllMultiInstancesInOrderOfCallsNeeded; the same list is handed to every wiring
                // state container.
                var calls = GetCallsOf(coverSchemaNeedGeneration, CodedTree).ToList();
                var instructionBlock = CodedTree.GetInstructionBlock(coverSchemaNeedGeneration.Block);
                ISystemMacroInserter systemMacroInserter = m_BlFactory.CreateFrameMakeMacroInserter(CodedTree, instructionBlock);
                IWiringSupply wiringSupplier = new WiringSupply(codedTree, systemMacroInserter, m_CodedIdentification, schemaInterfaceMapper,
                                                                m_PlainCodedVariableConventions, m_BlockInterfaceMemberInformations, Enumerable.Empty<IDslExtension>());
                var dslInstructionRoots = GetDslInstructionRoots;
                foreach (var call in calls)
                {
                    // Each call is appended at the end of the schema block, so the calls end up in
                    // the list's order.
                    var callToCallable = systemMacroInserter.CreateCallInstruction(systemMacroInserter.Factory.CreateCallValue(call), CallOrderInsertionMode.OnEnd);
                    // The callable's code block name is parsed into the Block enum and passed to
                    // the factory together with the call, its new call instruction and the full
                    // call list.
                    WiringStateElementContainer wiringStateElementContainer = WiringStateElementContainerFactory.Create(DslEnumUtil.Parse<Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block>(call.CodeBlock.Name), call, callToCallable, calls);
                    IDslVisitor driverCoverDslVisitor = new DriverCoverDslVisitor(wiringSupplier, systemMacroInserter, wiringStateElementContainer);
                    // Takes the first parsed root whose name occurs inside the schema name; First
                    // throws InvalidOperationException if none matches. With overlapping names,
                    // list order decides: roots X and XY both match schema XY_1, and X wins if it
                    // comes first.
                    dslInstructionRoots.First(p => coverSchemaNeedGeneration.Name.Contains(p.Name)).Accept(driverCoverDslVisitor);
                }
            }

            // Only used modules are flagged; schemata registered for unused modules in
            // RegisterOnCodedTree are left unflagged here.
            FlagModuleBlocks(codedTree.AllUsedFModules.Select(t => t.FModule));

            foreach (var schemaInProgram in CoverSchemataOfCpu.Except(generatedCovers))
            {
                // Schemata whose compile state is New stay locked; every other schema not
                // generated in this run has its know-how protection unlocked.
                if (schemaInProgram.Block.CompileState == ChangeState.New || generatedCovers.Contains(schemaInProgram)) continue;
                m_KnowHowProtection.UnlockBlock(schemaInProgram.Block);
                generatedCovers.Add(schemaInProgram);
            }
        }

        private IEnumerable<ICallable> GetCallsOf(IDriverCoverSchema cover, ICodedTree codedTree)
        {
            // Arguments are checked eagerly, but the query below is deferred and only maps
            // multi-instances to callables when it is enumerated.
            if (cover == null) { throw new System.ArgumentNullException("cover"); }
            if (codedTree == null) { throw new System.ArgumentNullException("codedTree"); }
            return from mi in cover.AllMultiInstancesInOrderOfCallsNeeded select codedTree.GetEvtalinbleFor<ICallable>(mi);
        }

        private IEnumerable<DslInstructionRoot> GetDslInstructionRoots
        {
            get
            {
                // Calls the parser only while the cache is null, so a null result would trigger a
                // new parse on the next read.
                if (m_InstructionRoots == null)
                    m_InstructionRoots = m_DslInstructionParser.GetCoverMakeXmlTrees();
                return m_InstructionRoots;
            }
        }

        private void RegisterOnCodedTree(ICodedTree codedTree, IEnumerable<IPlainTree> fMakeTrees)
        {
            // Takes the CPU from the first plain tree only, so an empty fMakeTrees throws
            // InvalidOperationException.
            var allFModulesInProgramAsList = fMakeTrees.First().Runtimegroup.FCpu.FModules.ToList();

            var usedFModules = codedTree.AllUsedFModules.Select(t => t.FModule).ToList();
            foreach (var module in allFModulesInProgramAsList)
            {
                // Membership is decided by IFModule equality through List.Contains. Registration
                // targets the tree's first runtime group and passes false as the final argument.
                if (!usedFModules.Contains(module))
                    m_CoverDriverCodedTreeRegistration.RegisterCoverSchemataAndInstancesOnCodedTreeFor(module.GetDriverConceptModule<ICoverModule>(), codedTree, codedTree.RuntimeGroups.First(), false);
            }
        }

        /// <summary>
        /// Registers every schema block and every instance block of each module's cover concept as
        /// used; a block reachable from two modules is registered twice.
        /// </summary>
        public void FlagModuleBlocks(IEnumerable<IFModule> modules)
        {
            var coverModules = modules.Select(t => t.GetDriverConceptModule<ICoverModule>());
            foreach (var coverModule in coverModules)
            {
                foreach (var schema in coverModule.AllSchemata)
                    m_CompilerFlagService.RegisterSetUsedInFProgram(schema.Block);
                foreach (var instance in coverModule.Instances)
                    m_CompilerFlagService.RegisterSetUsedInFProgram(instance.Block);
            }
        }
    }
}

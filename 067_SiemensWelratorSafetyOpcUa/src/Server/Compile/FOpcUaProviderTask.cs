/*
 * Generates cover blocks for the OPC UA providers used by the program's fmake trees. CreateBlocks
 * stores the coded tree and registers cover schemata and instances on it. It then walks the server
 * supplement of every fmake tree and runs CreateBlocksFor once for each distinct provider schema
 * and each distinct diagnostic schema. CreateBlocksFor builds a macro inserter, a wiring supply
 * and a call-block supply around the schema's instruction block, then lets a CoverBlocksDslVisitor
 * walk the matching DSL instruction root. CreateBlocks must set CodedTree before any block is
 * built, and the parsed instruction roots are cached for later calls.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages;
using Siemens.Welrator.Safety.Compiler.Interfaces;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Factories;
using System;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Additionals;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Block = global::Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block;

namespace Siemens.Welrator.Safety.OpcUa.Server.Compile
{
    internal class FOpcUaProviderTask : ProgramTaskBase, ICreateCoverBlocksTask
    {
        private readonly IFFrameMakeFactory m_BlFactory;
        private readonly ICoverCodedTreeRegistration<IFOpcUaProviderInstance> m_CodedTreeRegistration;
        private readonly CodedIdentificationRelevanceDeterminer m_CodedIdentification;
        private readonly IDataMemberResolver m_DataMemberResolver;
        private readonly IDslInstructionParser m_DslInstructionParser;
        private readonly IPlainCodedVariableConventions m_PlainCodedVariableConventions;
        private readonly IBlockInterfaceMemberInformations m_BlockInterfaceMemberInformations;
        private readonly IEnumerable<IDslExtension> m_DslModuleExtensions;
        /// <summary>
        /// Cache for the parsed cover-make instruction roots; it stays null until
        /// GetDslInstructionRoots is first read.
        /// </summary>
        private IEnumerable<DslInstructionRoot> m_InstructionRoots;
        /// <summary>
        /// Set only by CreateBlocks and read by CreateBlocksFor, so CreateBlocksFor would work on
        /// null if called first.
        /// </summary>
        ICodedTree CodedTree { get; set; }

        public FOpcUaProviderTask(
            IFProgram fProgram,
            IBlockService blockService,
            IEnumerable<IPlainTree> fMakeTrees,
            IFFrameMakeFactory blFactory,
            ICoverCodedTreeRegistration<IFOpcUaProviderInstance> opcProviderRegistration,
            CodedIdentificationRelevanceDeterminer codedIdentification,
            IDataMemberResolver dataMemberResolver,
            IDslInstructionParser dslInstructionParser, 
            IPlainCodedVariableConventions plainCodedVariableConventions,
            IBlockInterfaceMemberInformations blockInterfaceMemberInformations, IEnumerable<IDslExtension> dslModuleExtensions)
            : base(fProgram, blockService, fMakeTrees)
        {
            m_BlFactory = blFactory;
            m_CodedTreeRegistration = opcProviderRegistration;
            m_CodedIdentification = codedIdentification;
            m_DataMemberResolver = dataMemberResolver;
            m_DslInstructionParser = dslInstructionParser;
            m_PlainCodedVariableConventions = plainCodedVariableConventions;
            m_BlockInterfaceMemberInformations = blockInterfaceMemberInformations;
            m_DslModuleExtensions = dslModuleExtensions;
        }

        public override string Name
        {
            get { return nameof(FOpcUaProviderTask); }
        }

        /// <summary>
        /// Throws ArgumentNullException for a null tree before any state changes, so a failed call
        /// leaves CodedTree as it was.
        /// </summary>
        public void CreateBlocks(ICodedTree codedTree)
        {
            if (codedTree == null)
            {
                throw new ArgumentNullException(nameof(codedTree));
            }

            // Stored first because CreateBlocksFor reads the property rather than taking the tree
            // as a parameter.
            CodedTree = codedTree;

            DoCodedTreeRegistration(codedTree);

            // Several providers, in one tree or across trees, can share a schema; these sets make
            // each schema produce blocks once. With two providers in two trees using the same
            // schema, the second finds the schema already in the set and is skipped.
            var providerSchemataCreated = new HashSet<IFOpcUaProviderSchema>();
            var diagnosticSchemataCreated = new HashSet<IFOpcUaDiagnosticProviderSchema>();

            foreach (var fMakeTree in FMakeTrees.Select(p => p.GetServerSupplement()))
            {
                foreach (var opcUaProvider in fMakeTree.UsedFOpcUaProviders)
                {
                    // HasSchema is tested first, so Schema is never read for a provider without
                    // one.
                    if (opcUaProvider.HasSchema && !providerSchemataCreated.Contains(opcUaProvider.Schema))
                    {
                        var schema = opcUaProvider.Schema;
                        CreateBlocksFor(schema.FBlock, Block.CoverGenerationMakeFrameCall, fMakeTree.Object);
                        providerSchemataCreated.Add(schema);
                    }

                    if (opcUaProvider.HasDiagnosticSchema && !diagnosticSchemataCreated.Contains(opcUaProvider.DiagnosticSchema))
                    {
                        var schema = opcUaProvider.DiagnosticSchema;
                        // The alternate root name makes the root lookup search for this prefix
                        // instead of the enum value's name.
                        CreateBlocksFor(schema.FBlock, Block.CoverDiagnosticsGenerationMakeFrameCall, fMakeTree.Object, "F_OPC_UA_DIAGNOSTIC_PROVIDER_");
                        diagnosticSchemataCreated.Add(schema);
                    }
                }
            }
        }

        /// <summary>
        /// Load all schemata into fmake tree, so they will be covered.
        /// Load all instances into fmake tree, so they will be covered.
        /// </summary> 
        private void DoCodedTreeRegistration(ICodedTree codedTree)
        {
            m_CodedTreeRegistration.RegisterAllCoverSchemataOnCodedTree(codedTree);
            m_CodedTreeRegistration.RegisterAllCoverInstancesOnCodedTree(codedTree, FMakeTrees);
        }

        /// <summary>
        /// The `??` assignment parses once and then reuses the result; a null result from the
        /// parser would be parsed again on the next read.
        /// </summary>
        private IEnumerable<DslInstructionRoot> GetDslInstructionRoots
        {
            get { return m_InstructionRoots ?? (m_InstructionRoots = m_DslInstructionParser.GetCoverMakeXmlTrees()); }
        }

        /// <summary>
        /// block selects the instruction block in the coded tree, dslInstruction tells the visitor
        /// which frame call to build, and plainTree is the fmake tree object that owns the
        /// provider.
        /// </summary>
        private void CreateBlocksFor(IFBlock block, Block dslInstruction, IPlainTreeBase plainTree, string alternateInstructionRootName = null)
        {
            var instructionBlock = CodedTree.GetInstructionBlock(block);

            InterfaceMapper mapper = new CoverInterfaceMapper(m_DataMemberResolver, CodedTree);
            var categories = GetDslInstructionRoots;

            ISystemMacroInserter systemMacroInserter = m_BlFactory.CreateFrameMakeMacroInserter(CodedTree, instructionBlock);
            IWiringSupply wiringSupply = new WiringSupply(
                CodedTree, 
                systemMacroInserter, 
                m_CodedIdentification, 
                mapper, 
                m_PlainCodedVariableConventions, 
                m_BlockInterfaceMemberInformations,
                m_DslModuleExtensions);
            // Called blocks are placed in the static section of the interface.
            ICallBlockSupply callBlockSupply = new CallBlockSupply(plainTree, CodedTree, systemMacroInserter, Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Static);

            var fcnMakeVisitor = new CoverBlocksDslVisitor(
                wiringSupply,
                callBlockSupply,
                dslInstruction,
                m_DslModuleExtensions);

            // Picks the first root whose name contains the search text, so a partial match is
            // enough and the order of the parsed roots decides between several matches. For a
            // provider schema the text is the enum name, such as "CoverGenerationMakeFrameCall".
            // First throws InvalidOperationException if no root matches.
            var dslInstructionRoot = categories.First(c => c.Name.Contains((alternateInstructionRootName.IsNullOrEmpty() == false) ? alternateInstructionRootName : dslInstruction.ToString()));
            // The visitor walks the root and builds the cover blocks through the wiring and
            // call-block supplies set up above.
            dslInstructionRoot.Accept(fcnMakeVisitor);
        }
    }
}

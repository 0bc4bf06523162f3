using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Compiler.Common.CompileSupport;
using Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages;
using Siemens.Welrator.Safety.Compiler.Interfaces;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Additionals;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Factories;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Tia.ExtraFiles;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Block = global::Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block;

namespace Siemens.Welrator.Safety.OpcUa.Client.Compile
{
    /// <summary>
    /// Builds the cover blocks that wrap safety OPC UA client requests and responses, one per
    /// distinct instruction block, after registering cover schemas and instances on the coded tree.
    /// </summary>
    internal class FOpcUaResponseTask : ProgramTaskBase, ICreateCoverBlocksTask, ITaskName
    {
        #region Fields

        private readonly IFFrameMakeFactory m_BlFactory;
        private readonly ICoverCodedTreeRegistration<FBlockExtensions.ICoverInstance> m_CodedTreeRegistration;
        private readonly CodedIdentificationRelevanceDeterminer m_CodedIdentification;
        private readonly IDataMemberResolver m_DataMemberResolver;
        private readonly IDslInstructionParser m_DslInstructionParser;
        private readonly IPlainCodedVariableConventions m_PlainCodedVariableConventions;
        private readonly IBlockInterfaceMemberInformations m_BlockInterfaceMemberInformations;
        private readonly IEnumerable<IDslExtension> m_DslModuleExtensions;

        private IEnumerable<DslInstructionRoot> m_InstructionRoots;

        #endregion

        #region Properties

        /// <summary>
        /// The reported name differs from the class name; anything that looks tasks up by name sees
        /// this string.
        /// </summary>
        public override string Name => "FOpcUaConsumerTask";

        private ICodedTree CodedTree { get; set; }

        #endregion

        #region Constructor

        public FOpcUaResponseTask(IFProgram fProgram, IBlockService blockService, IEnumerable<IPlainTree> fMakeTrees,
            IFFrameMakeFactory blFactory, ICoverCodedTreeRegistration<FBlockExtensions.ICoverInstance> opcConsumerRegistration,
            CodedIdentificationRelevanceDeterminer codedIdentification, IDataMemberResolver dataMemberResolver,
            IDslInstructionParser dslInstructionParser, IPlainCodedVariableConventions plainCodedVariableConventions,
            IBlockInterfaceMemberInformations blockInterfaceMemberInformations,
            IEnumerable<IDslExtension> dslModuleExtensions)
            : base(fProgram, blockService, fMakeTrees)
        {
            m_BlFactory = blFactory;
            m_CodedTreeRegistration = opcConsumerRegistration;
            m_CodedIdentification = codedIdentification;
            m_DataMemberResolver = dataMemberResolver;
            m_DslInstructionParser = dslInstructionParser;
            m_PlainCodedVariableConventions = plainCodedVariableConventions;
            m_BlockInterfaceMemberInformations = blockInterfaceMemberInformations;
            m_DslModuleExtensions = dslModuleExtensions;
        }

        #endregion

        public void CreateBlocks(ICodedTree codedTree)
        {
            // The tree is kept in a property because the cover-block step also reads it while
            // building macro inserters and call supplies.
            this.CodedTree = codedTree ?? throw new ArgumentNullException(nameof(codedTree));

            // Registration runs before any block is built, so schemas and cover instances are
            // already on the coded tree when instruction blocks are looked up.
            DoCodedTreeRegistration(codedTree);

            var plainTrees = FMakeTrees.Select(p => p.GetClientSupplement()).ToList();
            // With no plain trees nothing is built, and the First() calls below are never reached
            // on an empty list.
            if (plainTrees.Any())
            {
                InterfaceMapper interfaceMapper = new CoverInterfaceMapper(m_DataMemberResolver, codedTree);

                var requestCoverBlocks = CollectRequestCoverBlocks(plainTrees);
                // Every block is wired against the supplement of the first plain tree only,
                // whichever tree its schema came from.
                CreateCoverBlocks(requestCoverBlocks, codedTree, plainTrees.First(), interfaceMapper, Block.FSafetyOpcUaRequestCoverPlcType);

                var responseCoverBlocks = CollectResponseCoverBlocks(plainTrees);
                CreateCoverBlocks(responseCoverBlocks, codedTree, plainTrees.First(), interfaceMapper, Block.FSafetyOpcUaResponseCoverPlcType);
            }
        }
        
        /// <summary>
        /// Applies the DSL template whose name contains the block name to every collected block; a
        /// block with no matching template is skipped without error.
        /// </summary>
        private void CreateCoverBlocks(HashSet<IInstructionBlock> blocks, ICodedTree codedTree, PlainTreeOpcSupplement plainTree, InterfaceMapper interfaceMapper, Block blockName)
        {
            // The parsed templates are cached after the first call, so the response pass reuses
            // what the request pass parsed.
            m_InstructionRoots = m_InstructionRoots ?? m_DslInstructionParser.GetCoverMakeXmlTrees();
            foreach (var block in blocks)
            {
                // A new macro inserter and supply objects are made per block, so state from one
                // block is never carried into the next.
                var systemMacroInserter = m_BlFactory.CreateFrameMakeMacroInserter(CodedTree, block);
                var wiringSupply = new WiringSupply(codedTree, systemMacroInserter, m_CodedIdentification, interfaceMapper, m_PlainCodedVariableConventions, m_BlockInterfaceMemberInformations, m_DslModuleExtensions);
                var callBlockSupply = new CallBlockSupply(plainTree.Object, CodedTree, systemMacroInserter, Section.Static);
                IDslVisitor dslInstructionVisitor = new CoverBlocksDslVisitor(wiringSupply, callBlockSupply, blockName, m_DslModuleExtensions);
                // Templates are matched by substring, so the first root whose name contains the
                // block name wins if several do.
                m_InstructionRoots.FirstOrDefault(c => c.Name.Contains(blockName.ToString()))
                    ?.Accept(dslInstructionVisitor);
            }
        }

        /// <summary>
        /// Schemas shared by several consumers or trees give one block only, since the set removes
        /// duplicates.
        /// </summary>
        private HashSet<IInstructionBlock> CollectRequestCoverBlocks(IEnumerable<PlainTreeOpcSupplement> plainTrees)
        {
            var blocks = new HashSet<IInstructionBlock>();
            foreach (var plainTree in plainTrees)
            {
                var schemas = GetUsedRequestSchemas(plainTree);

                foreach (var schema in schemas)
                {
                    blocks.Add(CodedTree.GetInstructionBlock(schema.FBlock));
                }
            }
            return blocks;
        }

        /// <summary>
        /// Same as the request collection but over response schemas; a consumer with no response
        /// schema adds nothing.
        /// </summary>
        private HashSet<IInstructionBlock> CollectResponseCoverBlocks(IEnumerable<PlainTreeOpcSupplement> plainTrees)
        {
            var blocks = new HashSet<IInstructionBlock>();
            foreach (var plainTree in plainTrees)
            {
                var schemas = GetUsedResponseSchemas(plainTree);

                foreach (var schema in schemas)
                {
                    blocks.Add(CodedTree.GetInstructionBlock(schema.FBlock));
                }
            }
            return blocks;
        }

        private HashSet<ICoverSchema> GetUsedResponseSchemas(PlainTreeOpcSupplement plainTree)
        {
            var schemas = new HashSet<ICoverSchema>();
            foreach (var consumer in plainTree.UsedFOpcUaConsumers)
            {
                if (consumer.HasResponseSchema)
                {
                    schemas.Add(consumer.ResponseSchema);
                }
            }
            return schemas;
        }

        private HashSet<ICoverSchema> GetUsedRequestSchemas(PlainTreeOpcSupplement plainTree)
        {
            var schemas = new HashSet<ICoverSchema>();
            foreach (var consumer in plainTree.UsedFOpcUaConsumers)
            {
                if (consumer.HasRequestSchema)
                {
                    schemas.Add(consumer.RequestSchema);
                }
            }
            return schemas;
        }

        ///<summary>
        /// Register the schemas and cover instances of this program to the coded tree.
        /// </summary>
        private void DoCodedTreeRegistration(ICodedTree codedTree)
        {
            m_CodedTreeRegistration.RegisterAllCoverSchemataOnCodedTree(codedTree);
            m_CodedTreeRegistration.RegisterAllCoverInstancesOnCodedTree(codedTree, FMakeTrees);
        }
    }
}

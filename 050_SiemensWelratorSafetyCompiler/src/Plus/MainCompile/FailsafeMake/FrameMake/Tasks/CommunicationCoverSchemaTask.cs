/*
 * Builds the cover blocks for safety communications in a coded tree. CreateBlocks first registers
 * all communication cover schemata and instances on the tree. It then walks the used
 * F-communications of every plain tree and handles each distinct schema once. For each schema it
 * wraps the schema's instruction block in a macro inserter, wiring supply and call supply. It then
 * runs a DSL visitor over the parsed instruction root that matches the communication's direction.
 * The parsed roots are cached on first request and reused for every later schema and call.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Compiler.Interfaces;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Additionals;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Factories;
using Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System.Collections.Generic;
using System.Linq;
using Block = global::Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.Block;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    internal class CommunicationCoverSchemaTask : ProgramTaskBase, ICreateCoverBlocksTask
    {
        private readonly IFFrameMakeFactory m_BlFactory;
        private readonly ICoverCodedTreeRegistration<ICommunicationCoverInstance> m_CommunicationCoverCodedTreeRegistration;
        private readonly CodedIdentificationRelevanceDeterminer m_CodedIdentification;
        private readonly IDataMemberResolver m_DataMemberResolver;
        private readonly IDslInstructionParser m_DslInstructionParser;
        private readonly IPlainCodedVariableConventions m_PlainCodedVariableConventions;
        /// <summary>
        /// Lazily filled cache of the parsed cover DSL trees. It is not readonly because
        /// GetDslInstructionRoots sets it on first access.
        /// </summary>
        private IEnumerable<DslInstructionRoot> m_InstructionRoots;
        private readonly IBlockInterfaceMemberInformations m_BlockInterfaceMemberInformations;
        private readonly IEnumerable<IDslExtension> m_DslModuleExtensions;

        public CommunicationCoverSchemaTask(
            IFProgram fProgram, 
            IBlockService blockService, 
            IEnumerable<IPlainTree> fMakeTrees,
            IFFrameMakeFactory blFactory,
            ICoverCodedTreeRegistration<ICommunicationCoverInstance> communicationCoverCodedTreeRegistration,
            CodedIdentificationRelevanceDeterminer codedIdentification,
            IDataMemberResolver dataMemberResolver, 
            IDslInstructionParser dslInstructionParser, 
            IPlainCodedVariableConventions plainCodedVariableConventions,
            IBlockInterfaceMemberInformations blockInterfaceMemberInformations,
            IEnumerable<IDslExtension> dslModuleExtensions)
            : base(fProgram, blockService, fMakeTrees)
        {
            m_BlFactory = blFactory;
            m_CommunicationCoverCodedTreeRegistration = communicationCoverCodedTreeRegistration;
            m_CodedIdentification = codedIdentification;
            m_DataMemberResolver = dataMemberResolver;
            m_DslInstructionParser = dslInstructionParser;
            m_PlainCodedVariableConventions = plainCodedVariableConventions;
            m_BlockInterfaceMemberInformations = blockInterfaceMemberInformations;
            m_DslModuleExtensions = dslModuleExtensions;
        }

        /// <summary>
        /// Set at the start of CreateBlocks and read by the steps for each schema.
        /// </summary>
        private ICodedTree CodedTree { get; set; }
        public override string Name => "Communication Cover Schema task!";

        public void CreateBlocks(ICodedTree codedTree)
        {
            CodedTree = codedTree;
            DoCodedTreeRegistration(codedTree);
            // A schema shared by several communications, even across plain trees, is processed
            // only for the first communication met. The wiring and direction therefore come from
            // that first communication.
            var alreadyTreatedSchemata = new HashSet<ICommunicationCoverSchema>();

            foreach (IPlainTree plainTree in FMakeTrees)
            {
                foreach (IFCommunication fCommunication in plainTree.UsedFCommunications)
                {
                    if (!alreadyTreatedSchemata.Contains(fCommunication.Schema))
                    {
                        ICommunicationCoverSchema schema = fCommunication.Schema;
                        // The instruction block of the schema's F-block is looked up on the tree
                        // and handed to the macro inserter created below.
                        IInstructionBlock sfunktionsbaustein = CodedTree.GetInstructionBlock(schema.FBlock);
                        // A new mapper, inserter and pair of supplies is built for each schema, so
                        // no wiring state carries over between schemata.
                        InterfaceMapper interfaceMapper = new CoverInterfaceMapper(m_DataMemberResolver, codedTree);
                        IEnumerable<DslInstructionRoot> instructionRoots = GetDslInstructionRoots;
                        ISystemMacroInserter macroInserter = m_BlFactory.CreateFrameMakeMacroInserter(CodedTree, sfunktionsbaustein);

                        WiringSupply wiringSupply = new WiringSupply(codedTree, macroInserter, m_CodedIdentification, interfaceMapper, m_PlainCodedVariableConventions, m_BlockInterfaceMemberInformations, m_DslModuleExtensions);
                        // The call supply is bound to the current plain tree and is given the TEMP
                        // section of the block interface.
                        ICallBlockSupply callBlockSupply = new CallBlockSupply(plainTree, codedTree, macroInserter, Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.TEMP);
                        // The visitor receives the same direction identifier that selects the
                        // instruction root below, so the root and the visitor agree.
                        IDslVisitor dslVisitor = new CoverBlocksDslVisitor(wiringSupply, callBlockSupply, GetBlockIdentifierFor(fCommunication), m_DslModuleExtensions);
                        // Takes the first root whose name contains the identifier's enum name; for
                        // example, a RECEIVE communication needs a root name containing
                        // SAFETY_COMMUNICATION_COVER_SCHEMA_ProcessInputsTx. First throws
                        // InvalidOperationException when no root matches.
                        instructionRoots.First(c => c.Name.Contains(GetBlockIdentifierFor(fCommunication).ToString())).Accept(dslVisitor);

                        // The schema is recorded only after its root has accepted the visitor.
                        alreadyTreatedSchemata.Add(schema);
                    }
                }
            }
        }

        /// <summary>
        /// Only RECEIVE maps to the inputs identifier. Every other Direction value maps to the
        /// outputs identifier.
        /// </summary>
        private Block GetBlockIdentifierFor(IFCommunication fCommunication)
        {
            if (fCommunication.Direction != Direction.RECEIVE)
            {
                return Block.SAFETY_COMMUNICATION_COVER_SCHEMA_ProcessOutputsTx;
            }

            return Block.SAFETY_COMMUNICATION_COVER_SCHEMA_ProcessInputsTx;
        }

        /// <summary>
        /// Schemata are registered before instances, and both registrations finish before any
        /// schema is processed.
        /// </summary>
        private void DoCodedTreeRegistration(ICodedTree codedTree)
        {
            m_CommunicationCoverCodedTreeRegistration.RegisterAllCoverSchemataOnCodedTree(codedTree);
            m_CommunicationCoverCodedTreeRegistration.RegisterAllCoverInstancesOnCodedTree(codedTree, FMakeTrees);
        }

        /// <summary>
        /// The parser runs on the first access only. Because the cache test checks for null, a null
        /// result from the parser would be parsed again on every access.
        /// </summary>
        private IEnumerable<DslInstructionRoot> GetDslInstructionRoots
        {
            get
            {
                if (m_InstructionRoots == null)
                {
                    m_InstructionRoots = m_DslInstructionParser.GetCoverMakeXmlTrees();
                }

                return m_InstructionRoots;
            }
        }
    }
}

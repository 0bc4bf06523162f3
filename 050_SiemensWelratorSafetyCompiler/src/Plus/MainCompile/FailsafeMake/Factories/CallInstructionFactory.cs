/*
 * Builds the call instructions for calls to blocks in the failsafe make step. Each instruction is
 * a GenericInstruction of type Call. Its build profile is assembled from a call-structure creator,
 * the shared instruction and parameter factories, and a PlainFcCallMacroLoader. The creator is a
 * pair or one-block creator, chosen by how the called block relates to its coded counterpart. The
 * factory hands itself and one shared DataMemberResolverInternal to every GenericInstruction it
 * creates. Its public helpers build coded calls, parameter profiles and inner call-section
 * profiles from the same dependencies.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using IDataMemberResolverInternal = Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.IDataMemberResolverInternal;
using ILibraryKnowHowPlus = Siemens.Welrator.Safety.Interface.KnowHow.ILibraryKnowHowPlus;
using GateType = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories
{
    internal class CallInstructionFactory : ICallInstructionFactory
    {
        /// <summary>
        /// Created once per factory, so every instruction this factory creates gets the same
        /// resolver instance.
        /// </summary>
        private readonly IDataMemberResolverInternal m_DataMemberResolverInternal = new DataMemberResolverInternal();

        private readonly IInstructionFactory m_InstructionFactory;
        private readonly IFMakeBlFactory m_FMakeBlFactory;
        private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;
        private readonly IInterfaceValueFactory m_InterfaceValueFactory;
        /// <summary>
        /// The list reference is stored as given and passed on to every build profile, so all
        /// profiles see the same list object.
        /// </summary>
        private readonly List<IInstructionParameterFactory> m_ParameterFactories;

        public CallInstructionFactory(
            ISupplementCachingFailsafeObjectFactory supplementCachingFactory,
            IInstructionFactory instructionFactory,
            IFMakeBlFactory fMakeBlFactory,
            ILibraryKnowHowPlus libraryKnowHowPlus,
            IInterfaceValueFactory interfaceValueFactory,
            List<IInstructionParameterFactory> parameterFactories)
        {
            // Each dependency is rejected with ArgumentNullException when null, except
            // parameterFactories, which is stored even when null.
            if (supplementCachingFactory == null)
            {
                throw new System.ArgumentNullException("supplementCachingFactory");
            }
            if (instructionFactory == null)
            {
                throw new System.ArgumentNullException("instructionFactory");
            }
            if (fMakeBlFactory == null)
            {
                throw new System.ArgumentNullException("fMakeBlFactory");
            }
            if (libraryKnowHowPlus == null)
            {
                throw new System.ArgumentNullException("libraryKnowHowPlus");
            }
            if (interfaceValueFactory == null)
            {
                throw new System.ArgumentNullException("interfaceValueFactory");
            }

            m_ParameterFactories = parameterFactories;
            m_InstructionFactory = instructionFactory;
            m_FMakeBlFactory = fMakeBlFactory;
            m_LibraryKnowHowPlus = libraryKnowHowPlus;
            m_InterfaceValueFactory = interfaceValueFactory;
        }

        /// <summary>
        /// Reads the enable-input flag and gate type from the node and delegates to the overload
        /// below.
        /// </summary>
        public IGenericInstruction CreateCallMacroInstruction(IFNode fNode, IInstructionBlock calledBlock, IInstructionCollection parent, IFCompilerIntrinsicInstruction macroBlock)
        {
            return CreateCallMacroInstruction(fNode.Connections.HasEnableInput, fNode.GateType, calledBlock, parent, macroBlock);
        }

        /// <summary>
        /// The chosen structure creator builds the call structure with or without an enable input.
        /// The macro loader receives the intrinsic macro block and the gate type. The same gate
        /// type is also stored on the resulting instruction.
        /// </summary>
        public IGenericInstruction CreateCallMacroInstruction(bool hasEnableInput, GateType gateType, IInstructionBlock calledBlock, IInstructionCollection parent, IFCompilerIntrinsicInstruction macroBlock)
        {
            IGenericInstructionBuildProfile toBeBuiltProfile = new CallGenericBuildProfile(
                GetCallInstructionCreator(calledBlock).Create(hasEnableInput),
                m_InstructionFactory,
                m_ParameterFactories,
                parent,
                calledBlock,
                new PlainFcCallMacroLoader(calledBlock.CodedTree, m_InstructionFactory, macroBlock, gateType));

            return new GenericInstruction(parent, InstructionType.Call, toBeBuiltProfile, gateType, calledBlock, m_DataMemberResolverInternal, this);
        }

        /// <summary>
        /// Picks the pair creator only when the block is an IFBlock whose extension is an
        /// IFCodedBlock distinct from its own PlainBlock. The plain block and coded block are then
        /// passed separately. Every other case, including an IFBlock without a coded extension,
        /// falls back to the one-block creator.
        /// </summary>
        private CallInstructionStructureCreatorBase GetCallInstructionCreator(IInstructionBlock instructionBlock)
        {
            if (instructionBlock.Block is IFBlock)
            {
                var pairFc = ((IFBlock)instructionBlock.Block).FBlockExtension as IFCodedBlock;
                // The cast to object forces a reference comparison, so an extension whose
                // PlainBlock is itself counts as a single block rather than a pair.
                if (pairFc != null && (object)pairFc != pairFc.PlainBlock)
                {
                    return new PairStructureCreator(
                        instructionBlock,
                        pairFc.PlainBlock,
                        pairFc,
                        m_FMakeBlFactory.GetPlainCodedVariableConventions(),
                        m_LibraryKnowHowPlus);
                }
            }
            return new OneBlockStructureCreator(instructionBlock, m_LibraryKnowHowPlus, m_FMakeBlFactory.GetPlainCodedVariableConventions());
        }

        /// <summary>
        /// Returns a new loader on each call, so every parameter profile gets its own instance over
        /// the same coded tree.
        /// </summary>
        private IMoveMacroLoader CreateMoveMacroLoader(ICodedTree codedTree)
        {
            return new MoveMacroLoader(codedTree, m_InstructionFactory);
        }

        /// <summary>
        /// A lazy iterator that yields exactly two profiles, input first and then output. Nothing
        /// is constructed until the caller enumerates, and each profile is built with its own move
        /// macro loader.
        /// </summary>
        public IEnumerable<ICallParameterProfile> CreateCallParameterBuildProfiles(IInstructionSection instructionSection, CallInstructionStructure callInstructionStructure, IInstructionBlock block, ICallParameter callParameter)
        {
            yield return new InputCallParameterProfile(instructionSection, callInstructionStructure, block, callParameter, CreateMoveMacroLoader(block.CodedTree), m_InstructionFactory, m_InterfaceValueFactory);
            yield return new OutputCallParameterProfile(instructionSection, callInstructionStructure, block, callParameter, CreateMoveMacroLoader(block.CodedTree), m_InstructionFactory, m_InterfaceValueFactory);
        }

        /// <summary>
        /// IFFunction is tested first, so a block that is both an IFFunction and an FC code block
        /// takes the plain path. A non-function code block must have block class FC. Anything else
        /// throws NotSupportedException. In both accepted branches the macro loader gets
        /// GateType.None, while the instruction itself keeps the caller's gateType.
        /// </summary>
        public IGenericInstruction CreateCallMacroInstructionForFcOnly(GateType gateType, IInstructionBlock block, IInstructionCollection parent)
        {
            IGenericInstructionBuildProfile toBeBuiltProfile;
            var codeBlock = block.Block as ICodeBlockBase;
            var function = block.Block as IFFunction;

            if (function != null)
            {
                toBeBuiltProfile = new PlainFcCallGenericBuildProfile(
                    function,
                    m_InstructionFactory,
                    m_ParameterFactories,
                    parent,
                    new PlainFcCallMacroLoader(block.CodedTree, m_InstructionFactory, GateType.None),
                    m_InterfaceValueFactory);
            }
            else if (codeBlock != null && codeBlock.BlockType == Lang.Types.DOLExternal.TypeSystem.BlockClass.FC)
            {
                toBeBuiltProfile = new StandardFcCallGenericBuildProfile(
                    codeBlock,
                    m_InstructionFactory,
                    m_ParameterFactories,
                    parent,
                    new PlainFcCallMacroLoader(block.CodedTree, m_InstructionFactory, GateType.None));
            }
            else
            {
                throw new System.NotSupportedException();
            }
            return new GenericInstruction(parent, InstructionType.Call, toBeBuiltProfile, gateType, block, m_DataMemberResolverInternal, this);
        }

        /// <summary>
        /// A block whose plain code is know-how protected and locked gets a call without wiring.
        /// Non-IFBlocks and unprotected blocks get a call with wiring.
        /// </summary>
        public ICodedCall CreateCodedCall(GenericInstruction genericInstruction)
        {
            var instructionBlock = genericInstruction.ParentInstructionBlock;
            var block = instructionBlock.Block;
            var ifBlock = block as IFBlock;
            if(ifBlock != null && ifBlock.FBlockExtension.IsPlainCodeBlockUserKnowHowProtectedAndLocked)
            {
                return new CodedCallWithoutWiring(genericInstruction);
            }
            return new CodedCallWithWiring(genericInstruction);
        }

        /// <summary>
        /// Bundles the call structure, parameter, outside parameters and caller-supplied macro
        /// loader with this factory's instruction and interface-value factories.
        /// </summary>
        public ICallInstructionProfile CreateInnerCallSectionBuildProfile(CallInstructionStructure callInstructionStructure, ICallParameter callParameter, List<IInterfaceParameter> outsideParameters, IPlainFcCallMacroLoader blockCallMacroLoader)
        {
            return new CallInstructionProfile(
                callInstructionStructure,
                callParameter,
                outsideParameters,
                m_InstructionFactory,
                m_InterfaceValueFactory,
                blockCallMacroLoader
                );
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

using BlGateType = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories
{
    /// <summary>
    /// Factory builds different instructions for the coded tree.
    /// </summary>
    internal class InstructionFactory : AbstractFactory, IInstructionFactory
    {
        #region Members

        private readonly IMacroInstructionFactory m_MacroInstructionFactory;
        private readonly ICallInstructionFactory m_CallInstructionFactory;
        private readonly IInstructionBlockFactory m_InstructionBlockFactory;


        /// <summary>
        /// One resolver instance is shared by every generic instruction this factory creates.
        /// </summary>
        private readonly IDataMemberResolverInternal m_DataMemberResolverInternal = new DataMemberResolverInternal();
        private readonly List<IInstructionParameterFactory> m_ParameterFactories;

        /// <summary>
        /// The code generator service of the coded tree.
        /// </summary>
        private readonly Lazy<IMacroCodeGenerator> m_CodeGenerator;

        #endregion

        /// <summary>
        /// Construction of the instruction factory with all sub factories.
        /// </summary>
        /// <param name="serviceContainer"></param>
        public InstructionFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
            IParameterConventions parameterConventions = new ParameterConventions();
            // Both the uncoded and the coded interface parameter factory share one conventions
            // instance, and the same list is handed to every sub factory, so parameter handling
            // stays consistent across macro, call and move instructions.
            m_ParameterFactories = new List<IInstructionParameterFactory>
            {
                new InstructionUncodedInterfaceParameterFactory(parameterConventions), new InstructionCodedInterfaceParameterFactory(parameterConventions), new InstructionProtectionParameterFactory(parameterConventions, this)
            };

            // Resolving here needs the registrations made in RegisterServices to be in place
            // already.
            ILibraryKnowHowPlus libraryKnowHowPlus = Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus;

            // create sub factories for sharing the common macro stuff
            m_MacroInstructionFactory = new MacroInstructionFactory(this, libraryKnowHowPlus, m_ParameterFactories);
            // The call factory receives this factory as well, so calls build their nested
            // instructions through the same entry points.
            m_CallInstructionFactory = new CallInstructionFactory(Resolve<ISupplementCachingFailsafeObjectFactory>(), this, Resolve<IFMakeBlFactory>(), libraryKnowHowPlus,
                Resolve<IInterfaceValueFactory>(), m_ParameterFactories);
            
            m_InstructionBlockFactory = new InstructionBlockFactory(Resolve<ICompileCommonFactory>(), libraryKnowHowPlus, Resolve<IFailsafeCodedProtection>().GlobalTreeFactory);

            // The code generator is resolved lazily on the first macro lookup rather than during
            // construction.
            m_CodeGenerator = new Lazy<IMacroCodeGenerator>(() =>
            {
                var serivce = Resolve<IMacroCodeGenerator>();
                return serivce;
            });
        }

        /// <summary>
        /// Interface services come from the named service entries; the remaining three are bound to
        /// concrete types.
        /// </summary>
        protected override void RegisterServices()
        {
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            Register<IFailsafeCodedProtection>(Dlcs.CodedProtection);
            Register<IMacroCodeGenerator>(Dlcs.CodeGeneratorService);

            Register<ICompileCommonFactory, CompileCommonFactory>();
            Register<IFMakeBlFactory, FMakeBlFactory>();
            Register<IInterfaceValueFactory, InterfaceValueFactory>();
        }

        #region Implementation of IInstructionFactory

        #region IParameterFactory

        /// <summary>
        /// Creates a new <see cref="IParameterInfo"/>.
        /// </summary>
        /// <param name="dataMember"><see cref="IInterfaceMember" />.</param>
        /// <param name="virtualName">Virtual name of the parameter.</param>
        /// <param name="relatedParameters"><see cref="IInstructionParameter" />.</param>
        /// <param name="relatedInterface"><see cref="IContainedMembersBase{IInterfaceMember}" />.</param>
        /// <returns><see cref="IParameterInfo" />.</returns>
        public IParameterInfo CreateParameterInfo(IInterfaceMember dataMember, string virtualName, IEnumerable<IInstructionParameter> relatedParameters,
            IContainedMembersBase<IInterfaceMember> relatedInterface)
        {
            return new ParameterInfo(dataMember, virtualName, relatedParameters, relatedInterface);
        }

		/// <summary>
		/// Creates a new <see cref="IInstructionParameter"/> for example for the comparison block EQ_INT.
		/// The type is determined based on the name of the interface parameter (i.e. variable name) and the data type.
		/// </summary>
		/// <param name="name"> Name of interface parameter (i.e. variable name).</param>
		/// <param name="dataType"> <see cref="DataType"/> of the parameter.</param>
		/// <returns> <see cref="IInstructionParameter" />.</returns>
		public IInstructionParameter CreateUnspecificParameter(string name, DataType dataType)
        {
            return new UnspecificTypedParameter(name, dataType);
        }

        /// <summary>
        /// Creates a new <see cref="IInstructionParameter"/> for a function parameter e.g. InOut parameters of an FC - because the block type is not interesting for the LAD output.
        /// The type is determined based on the name of the interface parameter (i.e. variable name).
        /// </summary>
        /// <param name="name">Name of interface parameter (i.e. variable name).</param>
        /// <returns> <see cref="IInstructionParameter" />.</returns>
        public IInstructionParameter CreateUnspecificParameter(string name)
        {
            return new UnsepcificParameter(name);
        }

        #endregion

        #region ISectionFactory

        public IInstructionSection CreateInstructionSection(IInstructionCollection parent, TreeSectionDefinition treeSectionDefinition)
        {
            return new InstructionSection(parent, treeSectionDefinition);
        }

        #endregion

        #region IMacroInstructionFactory

        public IMacroInstruction CreateMacroInstruction(IInstructionCollection parent, IFCompilerIntrinsicInstruction codeBlock, BlGateType gateType, InstructionType instructionType, bool simulationPossible = true)
        {
            return m_MacroInstructionFactory.CreateMacroInstruction(parent, codeBlock, gateType, instructionType, simulationPossible);
        }

        public IMacroInstruction CreateMacroInstruction(IInstructionCollection parent, IFCompilerIntrinsicInstruction codeBlock, BlGateType gateType, FGateType additonalGateType, InstructionType instructionType, bool simulationPossible)
        {
            return m_MacroInstructionFactory.CreateMacroInstruction(parent, codeBlock, gateType, additonalGateType, instructionType, simulationPossible);
        }

        public IInstructionParameter CreateInstructionParameter(IParameterInfo paramInfo)
        {
            return m_MacroInstructionFactory.CreateInstructionParameter(paramInfo);
        }

        public IMacroInstruction CreateMacroInstruction(IInstructionCollection parent, ICompilerMacroInformation gateMacroInfo, int inputCount, int outputCount, bool simulationPossible)
        {
            var codeBlock = GetMacro(gateMacroInfo);

            // Only generic gates can be split into chains; any other gate keeps a single macro
            // whatever its input or output count.
            if (GateRelations.GenericsGates.Contains(gateMacroInfo.GateType))
            {
                // for bigger gates, we're using the generic gates as chains of 2 input gates
                if (inputCount > 2)
                {
                    return CreateGenericInstructionForGenericInputGate(parent, codeBlock, inputCount, gateMacroInfo.GateType);
                }

                // A generic gate with at most two inputs and one output falls through to the plain
                // macro instruction.
                if (outputCount > 1)
                {
                    return CreateGenericInstructionForGenericOutputGate(parent, codeBlock, outputCount, gateMacroInfo.GateType);
                }
            }

            // Here the instruction type is always Unknown.
            return CreateMacroInstruction(parent, codeBlock, gateMacroInfo.GateType, InstructionType.Unknown, simulationPossible);
        }

        public IMacroInstruction CreateMoveMacroInstruction(IInstructionBlock parent, BlGateType gateType, InstructionType instructionType)
        {
            IMoveMacroLoader macroLoader = new MoveMacroLoader(parent.CodedTree, this);
            IGenericInstructionBuildProfile builder;

            // Only MOVER and CONV have move profiles; any other gate type throws.
            switch (gateType)
            {
                case BlGateType.MOVER:
                    // MOVER uses the F2F move profile with the flag true, CONV the S2F profile
                    // with the flag false.
                    builder = new MoveF2FGenericBuildProfile(this, m_ParameterFactories, parent, macroLoader, true);
                    break;

                case BlGateType.CONV:
                    builder = new MoveS2FGenericBuildProfile(this, m_ParameterFactories, parent, macroLoader, false);
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(gateType), gateType.ToString());
            }

            return new GenericInstruction(parent, instructionType, builder, gateType, null, m_DataMemberResolverInternal, this);
        }
        #endregion

        #region ICallInstructionFactory

        public IGenericInstruction CreateCallMacroInstruction(IFNode fNode, IInstructionBlock calledBlock, IInstructionCollection parent, IFCompilerIntrinsicInstruction macroBlock)
        {
            return m_CallInstructionFactory.CreateCallMacroInstruction(fNode, calledBlock, parent, macroBlock);
        }

        public IGenericInstruction CreateCallMacroInstructionForFcOnly(BlGateType gateType, IInstructionBlock block, IInstructionCollection fob)
        {
            return m_CallInstructionFactory.CreateCallMacroInstructionForFcOnly(gateType, block, fob);
        }

        public ICodedCall CreateCodedCall(GenericInstruction genericInstruction)
        {
            return m_CallInstructionFactory.CreateCodedCall(genericInstruction);
        }

        public IGenericInstruction CreateCallMacroInstruction(bool hasEnableInput, BlGateType gateType, IInstructionBlock calledBlock, IInstructionCollection parent, IFCompilerIntrinsicInstruction macroBlock)
        {
            return m_CallInstructionFactory.CreateCallMacroInstruction(hasEnableInput, gateType, calledBlock, parent, macroBlock);
        }

        public ICallInstructionProfile CreateInnerCallSectionBuildProfile(CallInstructionStructure callInstructionStructure, ICallParameter callParameter, List<IInterfaceParameter> outsideParameters, IPlainFcCallMacroLoader blockCallMacroLoader)
        {
            return m_CallInstructionFactory.CreateInnerCallSectionBuildProfile(callInstructionStructure, callParameter, outsideParameters, blockCallMacroLoader);
        }

        public IEnumerable<ICallParameterProfile> CreateCallParameterBuildProfiles(IInstructionSection instructionSection, CallInstructionStructure callInstructionStructure, IInstructionBlock block, ICallParameter callParameter)
        {
            return m_CallInstructionFactory.CreateCallParameterBuildProfiles(instructionSection, callInstructionStructure, block, callParameter);
        }

        #endregion

        #region MacroIntrinsics

        #region Gateway

        public IFCompilerIntrinsicInstruction GetMacro(ICompilerMacroInformation macroInfo)
        {
            // The first macro lookup creates the code generator service.
            return m_CodeGenerator.Value.GetMacro(macroInfo);
        }

        public IFCompilerIntrinsicInstruction GetConvertMacro(ICompilerMacroTargetInformation targetInfo, TypeClass source, TypeClass destination)
        {
            if (targetInfo == null)
            {
                throw new ArgumentNullException(nameof(targetInfo));
            }

            // Conversion macros are gate macros of type CONV with no selector; the trailing flag
            // is passed as false here, as in the other gate lookups.
            var macroInformation = CompilerMacroInformation.CreateGateMacro(targetInfo, BlGateType.CONV, MacroSelectorIds.NoSelector, source, destination, false);
            return GetMacro(macroInformation);
        }

        public IFCompilerIntrinsicInstruction GetMacroById(ICompilerMacroTargetInformation targetInformation, MacroLookupIds lookupId, TypeClass source, TypeClass destination)
        {
            // Shorthand for the lookup without a selector.
            return GetMacroById(targetInformation, lookupId, MacroSelectorIds.NoSelector, source, destination);
        }

        public IFCompilerIntrinsicInstruction GetMacroById(ICompilerMacroTargetInformation targetInformation,
            MacroLookupIds lookupId, MacroSelectorIds selectorId, TypeClass source, TypeClass destination)
        {
            if (targetInformation == null)
            {
                throw new ArgumentNullException(nameof(targetInformation));
            }

            return GetMacro(CompilerMacroInformation.CreateMacro(targetInformation, lookupId, selectorId, source, destination));
        }

        public IFCompilerIntrinsicInstruction GetMacro(ICompilerMacroTargetInformation targetInformation, BlGateType gate, TypeClass source, TypeClass destination)
        {
            if (targetInformation == null)
            {
                throw new ArgumentNullException(nameof(targetInformation));
            }

            // FHWS is rejected here and cannot be looked up through this overload.
            if (gate == BlGateType.FHWS)
            {
                throw new ArgumentOutOfRangeException(nameof(gate));
            }

            var macroInformation = CompilerMacroInformation.CreateGateMacro(targetInformation, gate, MacroSelectorIds.NoSelector, source, destination, false);
            return GetMacro(macroInformation);
        }

        /// <summary>
        /// For a UDT <see cref="IInterfaceParameter"/> we need a dummy intrinsic to be able to build the rest of the instruction model.
        /// Because the <see cref="IFCompilerIntrinsicInstruction" /> defines some of the 1505sf-m program infrastructure the specific instruction template is swapped later.
        /// So we're using the instruction template of the first available <see cref="IFCompilerIntrinsicInstruction" /> as fallback in our dummy.
        /// </summary>
        /// <param name="intrinsicInstructions">Collection of intrinsic instructions that are created by compiler suppliements.</param>
        /// <param name="gateType">Gate type of the <see cref="IFCompilerIntrinsicInstruction" />.</param>
        /// <param name="codedTree">The coded tree.</param>
        /// <returns>Returns a dummy intrinsic that represents other intrinsic instructions. See method description for details.</returns>
        public IFCompilerIntrinsicInstruction GetUdtDummyIntrinsic(IEnumerable<IFCompilerIntrinsicInstruction> intrinsicInstructions, BlGateType gateType, ICodedTree codedTree)
        {
            // First throws InvalidOperationException on an empty collection, so at least one
            // intrinsic must be supplied.
            var fallback = intrinsicInstructions.First();
            // Only the version, signature and interface of the fallback are kept; the name fields
            // are fixed and the target information comes from the coded tree.
            return new DummyRepresentingFCompilerIntrinsicInstruction(fallback.BlockVersionGuid, fallback.FunctionalSignature, "DUMMY", "DUMMY", fallback.Interface, codedTree.MacroTargetInformation, gateType);
        }

        #endregion

        #region Specials

        /// <summary>
        /// Delivers a gate macro but skips the search for a special template. Use it if you need just the macros with normal 2 in 1 out.
        /// </summary>
        /// <param name="targetInformation"></param>
        /// <param name="fGateType"></param>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        /// <returns></returns>
        public IFCompilerIntrinsicInstruction GetGateMacro(ICompilerMacroTargetInformation targetInformation, FGateType fGateType, TypeClass source, TypeClass destination)
        {
            // Unlike the other lookups, this one does not check the target information for null.
            var macroInformation = CompilerMacroInformation.CreateGateMacro(targetInformation, fGateType, MacroSelectorIds.NoSelector, source, destination, false);
            return GetMacro(macroInformation);
        }

        #endregion

        #endregion

        #endregion

        #region Private functions/methods

        /// <summary>
        /// Macro chaining is necessary if inputCount values larger that 2 are used.
        /// </summary>
        /// <param name="parent">IInstructionCollection.</param>
        /// <param name="codeBlock">CodeBlock.</param>
        /// <param name="inputCount">Count of inputs.</param>
        /// <param name="gateType">Gate type of the generic instruction.</param>
        /// <returns>Instruction factory method builds LAD instructions.</returns>
        private IMacroInstruction CreateGenericInstructionForGenericInputGate(IInstructionCollection parent, IFCompilerIntrinsicInstruction codeBlock, int inputCount, BlGateType gateType)
        {
            // The chain profile receives the full input count and the single code block, so the
            // block is reused for every link in the chain.
            IGenericInstructionBuildProfile builder = new MacroChainForGenericInputGenericBuildProfile(inputCount, gateType, codeBlock, this, m_ParameterFactories, parent);
            return new GenericInstruction(parent, InstructionType.Unknown, builder, gateType, null, m_DataMemberResolverInternal, this);
        }

        /// <summary>
        /// Macro chaining is nesessary not only for C###, but also for MUX with more G1,2,3 inputs.
        /// </summary>
        /// <param name="parent">IInstructionCollection.</param>
        /// <param name="codeBlock">Code block.</param>
        /// <param name="outputCount">Number of outputs.</param>
        /// <param name="gateType">Gate type of the generic instruction.</param>
        /// <returns>Instruction factory method builds LAD instructions.</returns>
        private IMacroInstruction CreateGenericInstructionForGenericOutputGate(IInstructionCollection parent, IFCompilerIntrinsicInstruction codeBlock, int outputCount, BlGateType gateType)
        {
            // Output chaining also needs the plain coded variable conventions, which are resolved
            // on every call.
            IGenericInstructionBuildProfile builder = new MacroChainForGenericOutputGenericBuildProfile(outputCount, gateType, codeBlock, this, m_ParameterFactories, parent, Resolve<IFMakeBlFactory>().GetPlainCodedVariableConventions());
            return new GenericInstruction(parent, InstructionType.Unknown, builder, gateType, null, m_DataMemberResolverInternal, this);
        }
        #endregion

        #region Implementation of IInstructionBlockFactory

        public IInstructionBlock CreateInstructionBlock(ICodedTree codedTree, IOfflineBlockBase block, IInstructionCollection parent, InstructionType instructionType)
        {
            // This forwards to the sub factory so blocks are built with the dependencies resolved
            // in the constructor.
            return m_InstructionBlockFactory.CreateInstructionBlock(codedTree, block, parent, instructionType);
        }
        #endregion
    }
}

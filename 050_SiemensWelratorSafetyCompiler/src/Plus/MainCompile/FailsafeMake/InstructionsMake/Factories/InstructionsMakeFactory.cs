/*
 * Registers the services that instruction building needs and creates the objects that turn
 * coded-tree nodes into instructions: instruction builders, value builders, contact lookups and
 * macro instructions. Gate macros follow one path. A selector id is picked from the node's gate
 * type and wiring. CompilerMacroInformation.CreateGateMacro builds the macro information, and the
 * resolved IInstructionFactory turns it into an instruction. Every factory taken through Resolve
 * depends on RegisterServices having registered its implementation first.
 */
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.Entities;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.Factories;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.NodeInstructions;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling.Caching;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.Factories
{
    /// <inheritdoc />
    internal class InstructionsMakeFactory : FailsafeMakeFactoryBase, IInstructionsMakeFactory
    {
        /// <summary>
        /// Gets the label name at the end of a FUP/KOP-box.
        /// </summary>
        public const string BlockEndLabelName = "BlockEndAE4711BC0C414F09A05BE5FA909BEF9B";

        /// <summary>
        /// Initializes a new instance of the <see cref="InstructionsMakeFactory"/> class.
        /// </summary>
        /// <param name="serviceContainer">
        /// The service container.
        /// </param>
        public InstructionsMakeFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        /// <inheritdoc />
        protected override void RegisterServices()
        {
            // The base registrations are made first, so the entries below are added to them.
            base.RegisterServices();

            Register<INodeInstructionsFactory, NodeInstructionsFactory>();
            Register<IInstructionFactory, InstructionFactory>();
            Register<IValueBuildingStrategiesFactory, ValueBuildingStrategiesFactory>();
            Register<IInterfaceValueFactory, InterfaceValueFactory>();
            Register<IFMakeBlFactory, FMakeBlFactory>();
        }

        /// <inheritdoc />
        public IFInstructionsMake CreateInstructionBuilder(ICodedTree codedTree)
        {
            // The factory passes itself as the instruction builder's factory, together with the
            // block-end label constant and the coded tree's cover driver registration.
            return new KopFup.InstructionsMake(Resolve<INodeInstructionsFactory>(), this, BlockEndLabelName, codedTree.CoverDriverRegistration);
        }

        /// <inheritdoc />
        public IValueBuilder CreateValueBuilder(IFCodedSystemBlock coded, IFRuntimegroup runtimegroup, ICodedTree codedTree)
        {
            // A new DataForStrategies is built on each call from the coded block and the tree's
            // block reference resolver, so no strategy data is shared between value builders.
            return new ValueBuilder(
                    runtimegroup,
                    codedTree,
                    coded,
                    Resolve<IValueBuildingStrategiesFactory>(),
                    Resolve<IInterfaceValueFactory>(),
                    new DataForStrategies(coded, codedTree.BlockReferenceResolver));
        }

        /// <inheritdoc />
        public IContactInformations CreateContactInformations()
        {
            // The variable conventions come from the FMakeBl factory, so contact lookups follow
            // the same mapping from plain to coded variables as that factory.
            return new ContactInformations(Resolve<IFMakeBlFactory>().GetPlainCodedVariableConventions());
        }

        /// <inheritdoc />
        public IMacroInstruction CreateGateMacroInstruction(IFNode fNode, IInstructionBlock instructionBlock, bool simulationPossible)
        {
            // The target information comes from the coded tree of the block that receives the
            // instruction.
            var macroInfo = CreateGateMacroInfo(fNode, instructionBlock.CodedTree.MacroTargetInformation);

            // The input and output counts are taken directly from the node's connections.
            return InstructionFactory.CreateMacroInstruction(instructionBlock, macroInfo, fNode.Connections.Inputs.Count(), fNode.Connections.Outputs.Count(), simulationPossible);
        }

        private ICompilerMacroInformation CreateGateMacroInfo(IFNode fNode, ICompilerMacroTargetInformation targetInfo)
        {
            var selectorId = MacroSelectorIds.NoSelectorNeeded;
            GateType gateType = fNode.GateType;
            TypeClass sourceType = fNode.SrcType;
            TypeClass destinationType = fNode.DestType;

            // Single() throws unless a jump or set-label node has exactly one input.
            if (fNode.GateType == GateType.GateFL_Jump || fNode.GateType == GateType.GateFL_SetLabel)
            {
                // A wired input selects DestAndSourceWired, and any other input selects
                // SourceWired.
                selectorId = JumpInstructionMapper.IsWiredInput(fNode.Connections.Inputs.Single()) ? MacroSelectorIds.DestAndSourceWired : MacroSelectorIds.SourceWired;
            }
            else if (fNode.GateType == GateType.Gate_FL_CallExternalBlock)
            {
                // An external call needs the LeftServedOrEnoWired selector as soon as it has any
                // output or a routable output. Otherwise no selector is used.
                selectorId = fNode.Connections.Outputs.Any() || fNode.Connections.HasRoutableOutput ? MacroSelectorIds.LeftServedOrEnoWired : MacroSelectorIds.NoSelectorNeeded;
            }

            // Gate types other than jump, set-label and external call keep NoSelectorNeeded.
            return CompilerMacroInformation.CreateGateMacro(targetInfo, gateType, selectorId, sourceType, destinationType, fNode.EnoIsEnabled);
        }

        /// <inheritdoc />
        public IMacroInstruction CreateGateMacroInstruction(FGateType additionalGateType, TypeClass sourceType, TypeClass destinationType, IInstructionBlock fCodedSystemBlock, bool simulationPossible, ICompilerMacroTargetInformation targetInfo, MacroSelectorIds selectorId = MacroSelectorIds.NoSelectorNeeded)
        {
            // This overload builds its macro with ENO disabled and takes the target information
            // from the caller, not from the block's coded tree.
            var macroInfo = CompilerMacroInformation.CreateGateMacro(targetInfo, additionalGateType, selectorId, sourceType, destinationType, false);
            IFCompilerIntrinsicInstruction macroDescription = InstructionFactory.GetMacro(macroInfo);

            // The macro is emitted as a GateFL_Call carrying the extra gate type, with
            // InstructionType.Nothing.
            return InstructionFactory.CreateMacroInstruction(fCodedSystemBlock, macroDescription, GateType.GateFL_Call, additionalGateType, InstructionType.Nothing, simulationPossible);
        }

        /// <inheritdoc />
        public IGenericInstruction CreateCallMacroInstruction(IFNode fNode, IInstructionBlock calledBlock, IInstructionBlock instructionBlock)
        {
            // The selector and gate information come from the node, just as for the node-based
            // gate macro.
            var macroInfo = CreateGateMacroInfo(fNode, instructionBlock.CodedTree.MacroTargetInformation);
            IFCompilerIntrinsicInstruction macroDescription = InstructionFactory.GetMacro(macroInfo);

            return InstructionFactory.CreateCallMacroInstruction(fNode, calledBlock, instructionBlock, macroDescription);
        }

        /// <inheritdoc />
        public IMacroInstruction CreateGateMacroInstruction(GateType gateType, TypeClass sourceType, TypeClass destinationType, IInstructionBlock instructionBlock, int inputCount, int outputCount, bool enoIsEnabled, bool simulationPossible, MacroSelectorIds selectorId)
        {
            // Unlike the FGateType overload, the caller supplies the input and output counts, ENO
            // and the selector directly, while the target information comes from the block's coded
            // tree.
            var macroInfo = CompilerMacroInformation.CreateGateMacro(instructionBlock.CodedTree.MacroTargetInformation, gateType, selectorId, sourceType, destinationType, enoIsEnabled);

            return InstructionFactory.CreateMacroInstruction(instructionBlock, macroInfo, inputCount, outputCount, simulationPossible);
        }

        /// <inheritdoc />
        public IInstructionFactory InstructionFactory
        {
            get
            {
                // The factory is resolved from the container on every access, not cached in a
                // field.
                return Resolve<IInstructionFactory>();
            }
        }
    }
}

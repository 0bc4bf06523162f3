/*
 * Chooses the interface-value building strategy that yields the value of a diagram node used as an
 * operand, input, output or call. The choice rests on the node's ident (present or not, fail-safe
 * or not, and its kinds), whether the node is a contact, the instruction's gate type, and whether
 * the coded system block carries a plain library source block. Each public Create method first
 * checks that the build information and the coded system block are non-null, then runs a fixed
 * sequence of tests in which the first match wins. Nodes with idents are handed to
 * CreateIdentFnodeStrategy, which splits fail-safe data references further by block extension
 * type. Services are registered once in RegisterServices and resolved on demand, and the plain
 * coded variable conventions are fetched once and cached.
 */
using System;
using System.Linq;

using Siemens.Welrator.Safety.Common.Utilities;
using Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Additionals;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling.BuildingStrategies;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling.Caching;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using static Siemens.Welrator.Safety.Interface.Dlcs;
using Dlcs = Siemens.Welrator.Safety.Interface.Dlcs;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using IFCpuComInstanceBlock = global::Siemens.Welrator.Safety.Interface.FOM.Compatibility.IFCpuComInstanceBlock;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.Factories
{
    /// <summary>
    /// Stateless apart from the cached conventions, so one instance can serve repeated calls for
    /// the same service container.
    /// </summary>
    internal class ValueBuildingStrategiesFactory : FailsafeMakeFactoryBase, IValueBuildingStrategiesFactory
    {
        /// <summary>
        /// Filled on first read of PlainCodedVariableConventions and reused afterwards.
        /// </summary>
        private IPlainCodedVariableConventions m_PlainCodedVariableConventions;

        public ValueBuildingStrategiesFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        /// <summary>
        /// Base registrations run first; the first two added entries bind interfaces to services
        /// looked up by key, and the last two map interfaces to implementation types.
        /// </summary>
        protected override void RegisterServices()
        {
            base.RegisterServices();
            base.Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            base.Register<ICompilerFlagService>(Dlcs.CompilerFlagService);
            base.Register<IInterfaceValueFactory, InterfaceValueFactory>();
            base.Register<IFMakeBlFactory, FMakeBlFactory>();
        }

        /// <summary>
        /// Asks IFMakeBlFactory only while the field is null, so a null result would be requested
        /// again on the next read.
        /// </summary>
        private IPlainCodedVariableConventions PlainCodedVariableConventions
        {
            get
            {
                if (m_PlainCodedVariableConventions == null)
                {
                    m_PlainCodedVariableConventions = Resolve<IFMakeBlFactory>().GetPlainCodedVariableConventions();
                }
                return m_PlainCodedVariableConventions;
            }
        }

        /// <summary>
        /// Not cached: each read goes through Resolve again.
        /// </summary>
        private IInterfaceValueFactory InterfaceValueFactory
        {
            get
            {
                return Resolve<IInterfaceValueFactory>();
            }
        }

        /// <summary>
        /// Order of tests: a fail-safe or label ident, or a block whose plain block is a library
        /// source block, gives an ident strategy; otherwise a non-fail-safe ident gives a
        /// VkeTempValueBuildingStrategy; a node without ident gets a VkeValueBuildingStrategy. Both
        /// Vke branches type the value with the node's DestType.
        /// </summary>
        public IInterfaceValueBuildingStrategy CreateStrategyFromNodeAsOperand(
            IInterfaceValueBuildInformation interfaceValueBuildInformation, IFCodedSystemBlock codedSystemBlock,
            ICompileInterfaceEditSession editSession, ICodedTree codedTree)
        {
            ValidateArguments(interfaceValueBuildInformation, codedSystemBlock);
            var n = interfaceValueBuildInformation.FNode;

            // Example: a node with a non-fail-safe, non-label ident in a block without a plain
            // library source block fails both tests here and takes the temporary Vke branch below.
            if (OperandNeedsIdent(n) || BlockIsCodedOfPlainLibrarySourceBlock(codedSystemBlock))
            {
                return CreateIdentFnodeStrategy(n, codedSystemBlock, editSession, codedTree);
            }
            if (n.HasIdent && !n.Ident.IsFailSafe)
            {
                return new VkeTempValueBuildingStrategy(n.DestType, InterfaceValueFactory,
                    Resolve<IFMakeBlFactory>().CreateCodedInterface(codedSystemBlock), n, editSession);
            }
            return CreateVkeBuildingStrategy(n, codedSystemBlock, editSession, n.DestType);
        }

        /// <summary>
        /// Contacts must be input contacts (or an allowed library-call exception) and then go
        /// through the contact path; every other node gets a Vke strategy typed with SrcType rather
        /// than the DestType used for operands.
        /// </summary>
        public IInterfaceValueBuildingStrategy CreateStrategyFromNodeAsInput(
            IInterfaceValueBuildInformation interfaceValueBuildInformation, IFCodedSystemBlock codedSystemBlock, ICompileInterfaceEditSession editSession,
            ICodedTree codedTree)
        {
            ValidateArguments(interfaceValueBuildInformation, codedSystemBlock);

            var n = interfaceValueBuildInformation.FNode;
            if (n.IsContact)
            {
                ValidateIsInputContact(n);
                return CreateContactIdentFnodeStrategy(interfaceValueBuildInformation, codedSystemBlock, editSession, codedTree);
            }

            return CreateVkeBuildingStrategy(n, codedSystemBlock, editSession, n.SrcType);
        }

        /// <summary>
        /// Only the build information and block are checked; runtimegroup, codedTree and
        /// dataForStrategies are passed on as given.
        /// </summary>
        public IInterfaceValueBuildingStrategy CreateStrategyFromNodeAsCall(
            IInterfaceValueBuildInformation interfaceValueBuildInformation, IFCodedSystemBlock codedSystemBlock,
            IFRuntimegroup runtimegroup, ICodedTree codedTree,
            IDataForStrategies dataForStrategies)
        {
            ValidateArguments(interfaceValueBuildInformation, codedSystemBlock);

            // A direct cast, so an instruction that is not an IGenericInstruction raises
            // InvalidCastException here.
            var genericInstruction = (IGenericInstruction)interfaceValueBuildInformation.Instruction;
            // The called block is passed with an "as" cast, so a called block that is not an
            // IFFunctionBlock reaches the strategy as null.
            return new CallValueBuildingStrategy(
                                interfaceValueBuildInformation.FNode,
                                Resolve<IInterfaceValueFactory>(),
                                genericInstruction.CalledBlock.Block as IFFunctionBlock,
                                runtimegroup,
                                codedTree,
                                genericInstruction,
                                dataForStrategies);
        }

        /// <summary>
        /// Pure wrapper with no argument checks; note the constructor takes the instruction before
        /// the parameter.
        /// </summary>
        public IInterfaceValueBuildInformation CreateNewBuildInformations(IFNode node, IInterfaceParameter itfParameter, IMacroInstruction instruction)
        {
            return new InterfaceValueBuildInformation(node, instruction, itfParameter);
        }

        /// <summary>
        /// Outputs that OutputNeedsVke accepts get a Vke strategy whose type comes from
        /// GetNodeTypeForVkeOutput and whose user-pin flag comes from IsStandardOutput; all others
        /// go through the contact path.
        /// </summary>
        public IInterfaceValueBuildingStrategy CreateStrategyFromNodeAsOutput(IInterfaceValueBuildInformation interfaceValueBuildInformation, IFCodedSystemBlock codedSystemBlock, ICompileInterfaceEditSession editSession, ICodedTree codedTree)
        {
            ValidateArguments(interfaceValueBuildInformation, codedSystemBlock);

            var n = interfaceValueBuildInformation.FNode;

            if (OutputNeedsVke(interfaceValueBuildInformation, codedSystemBlock))
            {
                var nodeType = GetNodeTypeForVkeOutput(interfaceValueBuildInformation, n);
                return CreateVkeBuildingStrategy(n, codedSystemBlock, editSession, nodeType, IsStandardOutput(interfaceValueBuildInformation));
            }

            return CreateContactIdentFnodeStrategy(interfaceValueBuildInformation, codedSystemBlock, editSession, codedTree);
        }

        /// <summary>
        /// True only for an output contact with a non-fail-safe ident that needs no implicit
        /// conversion; the contact tests come before the conversion check because that check throws
        /// for non-contacts.
        /// </summary>
        private bool IsStandardOutput(IInterfaceValueBuildInformation interfaceValueBuildInformation)
        {
            var node = interfaceValueBuildInformation.FNode;
            return node.HasIdent && !node.Ident.IsFailSafe && node.IsContact && !node.IsInputContact && !OutputNodeNeedsConvertIfNotConverter(interfaceValueBuildInformation);
        }

        [Obsolete("Clarify why PlainLibrarySourceBlock Idents are not Failsafe (Ident.IsFailafe=false)")]
        private bool BlockIsCodedOfPlainLibrarySourceBlock(IFCodedSystemBlock codedSystemBlock)
        {
            if (codedSystemBlock.HasPlainBlock && codedSystemBlock.PlainBlock is IFPlainLibrarySourceBlock)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only these two arguments are checked; the exception names match the parameter names.
        /// </summary>
        private void ValidateArguments(IInterfaceValueBuildInformation interfaceValueBuildInformation, IFCodedSystemBlock codedSystemBlock)
        {
            if (interfaceValueBuildInformation == null)
            {
                throw new ArgumentNullException("interfaceValueBuildInformation");
            }
            if (codedSystemBlock == null)
            {
                throw new ArgumentNullException("codedSystemBlock");
            }
        }

        /// <summary>
        /// False for nodes without ident, so the ident is never read when missing.
        /// </summary>
        private bool OperandNeedsIdent(IFNode node)
        {
            return (node.HasIdent && (node.Ident.IsFailSafe || node.Ident.IsAnyKindContaining(IdentKind.Label)));
        }

        /// <summary>
        /// True when the node is not a contact, or is an input contact that is not the output side
        /// of an InOut, or has an ident that is either non-fail-safe outside a plain library source
        /// block or needs an implicit conversion. Example: a non-converter output contact with a
        /// fail-safe BOOL ident fails every part (BOOL never needs conversion), so it falls through
        /// to the contact strategy. Short-circuiting on !IsContact keeps the conversion check away
        /// from non-contacts.
        /// </summary>
        private bool OutputNeedsVke(IInterfaceValueBuildInformation interfaceValueBuildInformation, IFCodedSystemBlock codedSystemBlock)
        {
            var node = interfaceValueBuildInformation.FNode;
            return (!node.IsContact || (node.IsInputContact && !IsOutputSideOfInOut(interfaceValueBuildInformation))) || (node.HasIdent && ((!node.Ident.IsFailSafe && !BlockIsCodedOfPlainLibrarySourceBlock(codedSystemBlock)) || OutputNodeNeedsConvertIfNotConverter(interfaceValueBuildInformation)));
        }

        /// <summary>
        /// The InOut side is read from the instruction's additional gate type, not from the node.
        /// </summary>
        private bool IsOutputSideOfInOut(IInterfaceValueBuildInformation interfaceValueBuildInformation)
        {
            return (interfaceValueBuildInformation.Instruction.AdditionalGateType == FGateType.InOut);
        }

        /// <summary>
        /// Converter instructions return false before the contact check, so they never reach the
        /// exception below.
        /// </summary>
        private bool OutputNodeNeedsConvertIfNotConverter(IInterfaceValueBuildInformation interfaceValueBuildInformation)
        {
            if (interfaceValueBuildInformation.Instruction.GateType == PlcLanguages.BlockLogic.FLDiagram.GateType.Converter)
            {
                return false;
            }
            var node = interfaceValueBuildInformation.FNode;
            if (!node.IsContact)
            {
                throw new InvalidOperationException("OutputNodeNeedsConvert can only be called with a contact!");
            }

            // TIME and BOOL sources never count as needing a conversion, whatever the other type
            // is.
            if (node.SrcType == Lang.Types.DOLExternal.TypeSystem.TypeClass.TIME || node.SrcType == Lang.Types.DOLExternal.TypeSystem.TypeClass.BOOL)
            {
                return false;
            }

            return IsImplicitConvert(node);
        }

        /// <summary>
        /// Equal types give false without consulting the conventions; differing types give true
        /// only when the conventions allow the implicit conversion.
        /// </summary>
        private bool IsImplicitConvert(IFNode fNode)
        {
            Lang.Types.DOLExternal.TypeSystem.TypeClass srcNodeType = fNode.SrcType;
            Lang.Types.DOLExternal.TypeSystem.TypeClass destNodeType = (Lang.Types.DOLExternal.TypeSystem.TypeClass)((IFCompileNodeInformation)fNode).AdditionalCompileInfos["SrcType"];
            return srcNodeType != destNodeType && PlainCodedVariableConventions.IsImplicitConvertAllowed(srcNodeType, destNodeType);
        }

        /// <summary>
        /// Converter with an input contact uses the "DstType" compile info; other converter nodes
        /// use ANY for In-section parameters and SrcType otherwise; a non-converter output contact
        /// that needs conversion uses the "SrcType" compile info; everything else uses DestType.
        /// </summary>
        private Lang.Types.DOLExternal.TypeSystem.TypeClass GetNodeTypeForVkeOutput(IInterfaceValueBuildInformation interfaceValueBuildInformation, IFNode node)
        {
            // The converter-plus-input-contact case must precede the general converter case,
            // otherwise it would get ANY or SrcType.
            if (interfaceValueBuildInformation.Instruction.GateType == PlcLanguages.BlockLogic.FLDiagram.GateType.Converter && node.IsInputContact)
            {
                return (Lang.Types.DOLExternal.TypeSystem.TypeClass)(((IFCompileNodeInformation)node).AdditionalCompileInfos["DstType"]);
            }
            if (interfaceValueBuildInformation.Instruction.GateType == PlcLanguages.BlockLogic.FLDiagram.GateType.Converter)
            {
                if (interfaceValueBuildInformation.Parameter.Section == InterfaceSection.In)
                {
                    return Lang.Types.DOLExternal.TypeSystem.TypeClass.ANY;
                }
                return node.SrcType;
            }
            // The contact tests come before the conversion check, which would throw for a
            // non-contact.
            if (node.IsContact && !node.IsInputContact && OutputNodeNeedsConvertIfNotConverter(interfaceValueBuildInformation))
            {
                return (Lang.Types.DOLExternal.TypeSystem.TypeClass)(((IFCompileNodeInformation)node).AdditionalCompileInfos["SrcType"]);
            }
            return node.DestType;
        }

        /// <summary>
        /// Nodes with an ident always go to CreateIdentFnodeStrategy; only ident-less nodes, which
        /// must be contacts, are sorted here.
        /// </summary>
        private IInterfaceValueBuildingStrategy CreateContactIdentFnodeStrategy(IInterfaceValueBuildInformation buildInformation, IFCodedSystemBlock codedSystemBlock,
            ICompileInterfaceEditSession editSession, ICodedTree codedTree)
        {
            var n = buildInformation.FNode;

            //not routed user connectors contacts and not routable  are converted to constants
            if (!n.HasIdent)
            {
                ValidateIsContact(n);

                //not routed user connectors and not routable  are converted to constants
                if (n.IsInputContact)
                {
                    // An input contact acting as the enable input of its routable output is
                    // treated as not connected.
                    if (IsEnableInput(n))
                    {
                        return new NotConnectedParameterBuildingStrategy();
                    }
                    // Tested before RoutableOutputNeedsVkeTrue, so a call target takes the default
                    // call strategy even though the Call gate type would also match there.
                    if (n.Connections.RoutableOutput.IsCall)
                    {
                        //Called Function Block UDT Edge Case
                        //the block has no ident, and is not connected to its routable output, so we need to find the call that writes (out) to the UDT 
                        //and use it's index directly.
                        return new DefaultCallValueBuildingStrategy(buildInformation, InterfaceValueFactory);
                    }
                    // Boolean targets (call, invert, boolean function) get a true constant; all
                    // other targets get the plain default constant.
                    if (RoutableOutputNeedsVkeTrue(n))
                    {
                        return new DefaultTrueConstantValueBuilder(n, InterfaceValueFactory);
                    }
                    return new DefaultConstantValueBuilder(n, InterfaceValueFactory);
                }

                // Output contact without ident: its first input decides; ElementAt throws if the
                // contact has no inputs.
                if (n.Connections.Inputs.ElementAt(0).IsCall)
                {
                    //Called Function Block UDT Edge Case
                    //the block has no ident, and is not connected to its routable output, so we need to find the call that writes (out) to the UDT 
                    //and use it's index directly.
                    return new DefaultCallValueBuildingStrategy(buildInformation, InterfaceValueFactory);
                }
                // An output contact fed by something other than a call is built from the Vke
                // result with DestType.
                return CreateVkeBuildingStrategy(n, codedSystemBlock, editSession, n.DestType);
            }
            return CreateIdentFnodeStrategy(n, codedSystemBlock, editSession, codedTree);
        }

        /// <summary>
        /// True only for the Call, Invert and BooleanFunction gate types.
        /// </summary>
        private bool RoutableOutputNeedsVkeTrue(IFNode node)
        {
            var routableOutputGate = node.Connections.RoutableOutput.GateType;
            switch (routableOutputGate)
            {
                case PlcLanguages.BlockLogic.FLDiagram.GateType.Call:
                case PlcLanguages.BlockLogic.FLDiagram.GateType.Invert:
                case PlcLanguages.BlockLogic.FLDiagram.GateType.BooleanFunction:
                    {
                        return true;
                    }
            }
            return false;
        }

        /// <summary>
        /// True only when the routable output has an enable input and this node is its first input,
        /// compared with Equals.
        /// </summary>
        private bool IsEnableInput(IFNode node)
        {
            return node.Connections.RoutableOutput.Connections.HasEnableInput && node.Connections.RoutableOutput.Connections.Inputs.ElementAt(0).Equals(node);
        }

        /// <summary>
        /// Tests run in this order and the first match wins: block interface, label, non-fail-safe
        /// or array of bools, data reference, constant access (with or without UDT), UDT. So a
        /// fail-safe array-of-bools ident still gets the standard strategy, and a fail-safe ident
        /// that is both a data reference and a constant access takes the data reference branch.
        /// </summary>
        private IInterfaceValueBuildingStrategy CreateIdentFnodeStrategy(IFNode node, IFCodedSystemBlock codedSystemBlock,
            ICompileInterfaceEditSession editSession, ICodedTree codedTree)
        {
            var ident = node.Ident;

            if (ident.IsAnyKindContaining(IdentKind.BlockInterface))
            {
                return new CodedInterfaceValueBuildStrategy(node.SrcType, ident, node.XRefLocation, InterfaceValueFactory,
                    Resolve<IFMakeBlFactory>().CreateCodedInterface(codedSystemBlock), editSession);
            }
            if (ident.IsAnyKindContaining(IdentKind.Label))
            {
                return new LabelInterfaceValueBuildStrategy(node.SrcType, ident, node.XRefLocation, InterfaceValueFactory);
            }

            if (!ident.IsFailSafe || ident.IsAnyKindContaining(IdentKind.ArrayOfBools))
            {
                return new StandardValuBuildingStrategy(node.SrcType, ident, node.XRefLocation, InterfaceValueFactory);
            }
            if (ident.IsAnyKindContaining(IdentKind.DataRef))
            {
                return CreateDbTargetParameterBuildingStrategy(node, ident, codedTree);
            }
            if (ident.IsAnyKindContaining(IdentKind.ConstAccess))
            {
                // Only the UDT variant also receives the plain coded variable conventions.
                if (ident.HasUdt)
                {
                    return new CombinedFailsafeIoAccessValueBuildingStrategy(node.SrcType, ident, node.XRefLocation, 
                                                                                InterfaceValueFactory,
                                                                                Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus,
                                                                                codedTree.CoverDriverRegistration,
                                                                                PlainCodedVariableConventions, node.UsedFModules);
                }
                return new FailsafeIoAccessValueBuildingStrategy(node.SrcType, ident, node.XRefLocation, 
                                                                InterfaceValueFactory, 
                                                                Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus,
                                                                codedTree.CoverDriverRegistration,
                                                                node.UsedFModules);
            }
            if (ident.HasUdt)
            {
                return new DbOfUdtValueBuildingStrategy(node.SrcType, ident, node.XRefLocation, InterfaceValueFactory);
            }
            // Reached only by a fail-safe ident that is none of the handled kinds and has no UDT.
            throw new InvalidOperationException("Unkown node type...");
        }

        /// <summary>
        /// useNodeAsUserPin stays false unless the output path passes IsStandardOutput; each call
        /// creates a fresh coded interface for the block.
        /// </summary>
        private IInterfaceValueBuildingStrategy CreateVkeBuildingStrategy(IFNode node, IFCodedSystemBlock fCodedSystemBlock, ICompileInterfaceEditSession editSession, Lang.Types.DOLExternal.TypeSystem.TypeClass nodeType, bool useNodeAsUserPin = false)
        {
            return new VkeValueBuildingStrategy(node, Resolve<IFMakeBlFactory>().CreateCodedInterface(fCodedSystemBlock), InterfaceValueFactory, editSession, nodeType, useNodeAsUserPin);
        }

        /// <summary>
        /// An output contact is accepted only when its single input is a library call to a block
        /// whose extension is IFCpuComBlock or IFCpuComInstanceBlock; Single throws if there is not
        /// exactly one input.
        /// </summary>
        private void ValidateIsInputContact(IFNode fNode)
        {
            if (!fNode.IsInputContact)
            {
                var target = fNode.Connections.Inputs.Single();
                if (target.IsLibraryCall)
                {
                    IFBlock calledLibBlock = ((IFLibraryCallNode)target).CalledLibBlock;
                    if (!(calledLibBlock.FBlockExtension is IFCpuComBlock) && !(calledLibBlock.FBlockExtension is IFCpuComInstanceBlock))
                    {
                        throw new InvalidOperationException("An output contact can never be connected to an input!");
                    }
                }
                else
                {
                    throw new InvalidOperationException("An output contact can never be connected to an input!");
                }
            }
        }

        /// <summary>
        /// The block extension behind the data reference decides: driver instance first, then
        /// communication cover instance, then cover instance in the SafetyOutput group, otherwise a
        /// plain fail-safe DB parameter.
        /// </summary>
        private IInterfaceValueBuildingStrategy CreateDbTargetParameterBuildingStrategy(IFNode node, IIdentWrapper ident, ICodedTree codedTree)
        {
            var fBlockExtension = GetFBlockExtension(ident as IGlobalAccessWrapper);
            var driverInstance = fBlockExtension as IDriverInstance;

            if (driverInstance != null)
            {
                return new FailsafeModuleDriverIdbBuildingStrategy(node.SrcType, ident, node.XRefLocation, InterfaceValueFactory, driverInstance,
                            Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus, codedTree.CoverDriverRegistration);
            }
            else
            {
                // Plain DB targets
                IFDataBlock fBlock = SelectDataBlockForPlainCodedDbTarget(fBlockExtension);
                var commCoverInstance = fBlockExtension as ICommunicationCoverInstance;
                if (commCoverInstance != null)
                {
                    return new CommunicationIdbBuildingStrategy(node.SrcType, ident, node.XRefLocation,
                        InterfaceValueFactory, commCoverInstance, Resolve<IFMakeBlFactory>().CreateCodedInterface(fBlock),
                        new CommunicationCoverCodedTreeRegistration(Resolve<ICompilerFlagService>()));
                }
                var coverInstance = fBlockExtension as ICoverInstance;
                // A cover instance outside the SafetyOutput group falls through to the plain DB
                // strategy.
                if (coverInstance != null && fBlockExtension.Group == BlockGroup.SafetyOutput)
                {
                    return new CoverIdbBuildingStrategy<ICoverInstance>(node.SrcType, ident, node.XRefLocation, InterfaceValueFactory, coverInstance,
                            Resolve<IFMakeBlFactory>().CreateCodedInterface(fBlock), new CoverCodedTreeRegistration(Resolve<ICompilerFlagService>()));
                }

                return new FailsafePlainDbParameterBuildingStrategy(node.SrcType, ident, node.XRefLocation, InterfaceValueFactory, fBlock,
                    Resolve<IFMakeBlFactory>().CreateCodedInterface(fBlock));
            }
        }

        /// <summary>
        /// For a plain block extension the data block comes from its coded block; for any other
        /// extension it comes from the extension itself.
        /// </summary>
        private IFDataBlock SelectDataBlockForPlainCodedDbTarget(IFBlockExtension fBlockExtension)
        {
            var plainBlock = fBlockExtension as IFPlainBlock;
            if (plainBlock != null)
            {
                return plainBlock.CodedBlock.GetFBlock<IFDataBlock>();
            }
            return fBlockExtension.GetFBlock<IFDataBlock>();
        }

        private IFBlockExtension GetFBlockExtension(IGlobalAccessWrapper identWrapper)
        {
            return (identWrapper.DataBlockBase as IFBlock).FBlockExtension;
        }

        /// <summary>
        /// Guards the ident-less contact path, which reads contact-only connections.
        /// </summary>
        private void ValidateIsContact(IFNode node)
        {
            if (!node.IsContact)
            {
                throw new InvalidOperationException("A contact is required!");
            }
        }
    }
}

/*
 * Turns one diagram node into macro instructions and appends them to the coded system block.
 * MapNode starts a fresh dictionary that maps each created instruction to the node it came from.
 * It then creates the main instruction, adds converter gates for the input and in-out wires, adds
 * a CNOT if the node is negated, and adds converter gates for the output and in-out wires. Finally
 * it puts every collected instruction into the block. Subclasses supply the main instruction
 * through CreateInstructionForNode, or turn it off through GeneratesMainInstruction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.Entities;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.NodeInstructions {
	internal abstract partial class NodeInstructionsMapperBase : INodeInstructionsMapper {
		/// <summary>
		/// Decides which wired nodes have a coded representation; unlike the other constructor
		/// arguments it is not null-checked, and it is read only while converters are being
		/// considered.
		/// </summary>
		private readonly IContactInformations m_ContactInformations;
		private IMacroInstruction m_MainInstruction;
		private IGenericInstruction m_GenericInstruction;
		/// <summary>
		/// The setter keeps m_GenericInstruction in step, leaving it null when the main instruction
		/// is not an IGenericInstruction; every call-specific branch below then falls back to the
		/// plain path.
		/// </summary>
		private IMacroInstruction MainInstruction { 
			get { return m_MainInstruction; }
			set {
				m_MainInstruction = value;
				m_GenericInstruction = value as IGenericInstruction;
			}
		}

		protected NodeInstructionsMapperBase(IFNode fNode, IFMakeBlFactory fMakeBlFactory, IInstructionBlock fCodedSystemBlock, IFailsafeLibraryService failsafeLibraryService, IContactInformations contactInformations) {
			if (fNode == null) {
				throw new ArgumentNullException("fNode");
			}
			if (fMakeBlFactory == null) {
				throw new ArgumentNullException("fMakeBlFactory");
			}
			if (fCodedSystemBlock == null) {
				throw new ArgumentNullException("fCodedSystemBlock");
			}
			if (failsafeLibraryService == null) {
				throw new ArgumentNullException("failsafeLibraryService");
			}
			FNode = fNode;
			FMakeBlFactory = fMakeBlFactory;
			FCodedSystemBlock = fCodedSystemBlock;
			FailsafeLibraryService = failsafeLibraryService;
			m_ContactInformations = contactInformations;
		}

		protected IFailsafeLibraryService FailsafeLibraryService { get; private set; }
		protected IFNode FNode { get; private set; }

		/// <summary>
		/// Replaced on each MapNode call, so a dictionary returned earlier is never changed by a
		/// later mapping.
		/// </summary>
		private IDictionary<IMacroInstruction, IFNode> FInstructions { get; set; }
		protected IFMakeBlFactory FMakeBlFactory { get; private set; }
		protected IInstructionBlock FCodedSystemBlock { get; private set; }

		public virtual IDictionary<IMacroInstruction, IFNode> MapNode() {
			FInstructions = new Dictionary<IMacroInstruction, IFNode>();

			if (GeneratesMainInstruction) {
				// The main instruction must be set before the converter passes, because they pair
				// wires with its interface parameters.
				MainInstruction = CreateInstructionForNode();
				InsertConvertersBeforeGate();
				FInstructions.Add(MainInstruction, FNode);
			}
			// Runs even without a main instruction; the CNOT reads and writes the node's DestType.
			InsertNegation();
			if (GeneratesMainInstruction) {
				InsertConvertersAfterGate();
			}
			// Every key collected above, including converters and the CNOT, goes into the block
			// here and nowhere else.
			AddMacroInstructionsToCoded();

			return FInstructions;
		}

		private void AddMacroInstructionsToCoded() {
			foreach (IMacroInstruction macroInstruction in FInstructions.Keys) {
				FCodedSystemBlock.Add(macroInstruction);
			}
		}

		/// <summary>
		/// The node's main instruction; MapNode asks for it only where GeneratesMainInstruction holds, and each
		/// mapper that generates one gives it.
		/// </summary>
		protected virtual IMacroInstruction CreateInstructionForNode() {
			throw new InvalidOperationException(GetType().Name + " generates no main instruction.");
		}

		/// <summary>
		/// A false override leaves MainInstruction unset and skips both converter passes, so only a
		/// negation can be produced.
		/// </summary>
		protected virtual bool GeneratesMainInstruction {
			get { return true; }
		}

		private void InsertNegation() {
			if (FNode.IsNegated) {
				FInstructions.Add(CreateMacroInstruction(GateType.CNOT, FNode.DestType, FNode.DestType), FNode);
			}
		}

		private void InsertConvertersBeforeGate() {
			if (NodeNeedsConverter) {
				InsertConverterIfNeeded(InterfaceSection.Input, FNode.Connections.Inputs);
				InsertConverterIfNeeded(InterfaceSection.InOut, FNode.Connections.InOuts);
			}
		}

		private void InsertConvertersAfterGate() {
			if (NodeNeedsConverter) {
				InsertConverterIfNeeded(InterfaceSection.Output, FNode.Connections.Outputs);
				InsertConverterIfNeeded(InterfaceSection.InOut, FNode.Connections.InOuts, true);
			}
		}

		/// <summary>
		/// Contacts and SET, RESET and WW gates never get converters.
		/// </summary>
		private bool NodeNeedsConverter {
			get { return !FNode.IsContact && FNode.GateType != GateType.SET
					&& FNode.GateType != GateType.RESET && FNode.GateType != GateType.WW; }
		}

		/// <summary>
		/// Pairs the i-th represented wired node with the i-th coded parameter by ascending
		/// SectionIndex; for example, inputs A and B with parameters at indices 2 and 0 give A the
		/// index-0 parameter and B the index-2 one. There must be at least as many parameters as
		/// nodes, or the index lookup throws.
		/// </summary>
		private void InsertConverterIfNeeded(InterfaceSection section, IEnumerable<IFNode> nodesToWire, bool isOutputRegion = false) {
			IList<IFNode> nodesWithRepresentation = GetNodesWithRepresentation(nodesToWire);
			IList<IInterfaceParameter> codedParameterOfSection = GetCodedParametersOfSection(section).OrderBy(t => t.SectionIndex).ToList();
			for (int i = 0; i < nodesWithRepresentation.Count; i++) {
				IFNode wiredNode = nodesWithRepresentation[i];
				IInterfaceParameter codedParameter = codedParameterOfSection[i];
				InsertConverterIfNeeded(wiredNode, codedParameter, isOutputRegion);
			}
		}

		/// <summary>
		/// Keeps only coded parameters; for a call the section comes from the called block's
		/// interface, otherwise from the parameter itself, and Distinct drops repeated entries.
		/// </summary>
		private IEnumerable<IInterfaceParameter> GetCodedParametersOfSection(InterfaceSection section) {
			Func<IInterfaceParameter, bool> filterCoded = p => p.InterfaceType == InterfaceType.Coded;
			Func <IInterfaceParameter, bool> filterSection;
			if ((m_GenericInstruction != null) && m_GenericInstruction.IsCall)
				filterSection = t => filterCoded(t) && CallInterfaceParameterMatchesSection(section, t);
			else
				filterSection = x => filterCoded(x) && x.Section == section;

			return MainInstruction.InterfaceParameters
								  .Where(filterSection)
								  .OrderBy(t => t.SectionIndex)
								  .Distinct();
		}

		/// <summary>
		/// Without a coded data member the parameter's own section decides; otherwise the original
		/// section recorded in the called block's interface guideline decides.
		/// </summary>
		private bool CallInterfaceParameterMatchesSection(InterfaceSection section, IInterfaceParameter interfaceParameter) {
			ICompileInterfaceMember memberOnInterface;
			if (!m_GenericInstruction.TryGetCodedDataMember(interfaceParameter, out memberOnInterface))
				return section == interfaceParameter.Section;			
			return m_GenericInstruction.CalledBlock.InterfaceGuideline.GetOriginalInterfaceSectionOf(memberOnInterface) == section;
		}

		/// <summary>
		/// Types are recorded on the contact even when no converter follows; a CWSTR is added only
		/// when the types differ and the conventions allow an implicit conversion, with ENO and
		/// simulation both off.
		/// </summary>
		private void InsertConverterIfNeeded(IFNode wiredNode, IInterfaceParameter parameter, bool isOutputRegion) {
			if (wiredNode.IsContact && wiredNode.HasIdent) {
				TypeClass srcType, destType;
				GetTypesFrom(wiredNode, parameter, out srcType, out destType, isOutputRegion);
				StoreCompileInfosOnNode(wiredNode, srcType, destType);
				if (srcType != destType && FMakeBlFactory.GetPlainCodedVariableConventions().IsImplicitConvertAllowed(srcType, destType)) {
					IMacroInstruction converterMacro = CreateMacroInstruction(GateType.CWSTR, srcType, destType, false, false);
					FInstructions.Add(converterMacro, wiredNode);
					StoreAdditionalGateTypeForInOutOutputConverter(wiredNode, isOutputRegion, converterMacro);
				}
			}
		}

		/// <summary>
		/// The guard on "DstType" keeps the first pair recorded. An in-out contact is seen twice,
		/// first before the gate and then after it, so it keeps the types from the before-gate
		/// pass.
		/// </summary>
		private void StoreCompileInfosOnNode(IFNode wiredNode, TypeClass srcType, TypeClass destType) {
			var castedNode = (IFCompileNodeInformation)wiredNode;
			if (!castedNode.AdditionalCompileInfos.ContainsKey("DstType")) {
				castedNode.AdditionalCompileInfos.Add("SrcType", srcType);
				castedNode.AdditionalCompileInfos.Add("DstType", destType);
			}		
		}

		private void StoreAdditionalGateTypeForInOutOutputConverter(IFNode wiredNode, bool isOutputRegion, IMacroInstruction converterMacro) {
			if (isOutputRegion && wiredNode.IsInputContact)
				converterMacro.AdditionalGateType = FGateType.IAM;
		}

		/// <summary>
		/// Sets the direction of flow. It runs from the parameter to the contact for non-input
		/// contacts or in the output region. For an input contact before the gate it runs from the
		/// contact's DestType to the parameter.
		/// </summary>
		private void GetTypesFrom(IFNode wiredNode, IInterfaceParameter parameter, out TypeClass srcType, out TypeClass destType, bool isOutputRegion) {
			if (!wiredNode.IsInputContact || isOutputRegion) {
				srcType = GetPlainTypeFromMainInstruction(parameter, true);
				destType = wiredNode.SrcType;
			} else {
				srcType = wiredNode.DestType;
				destType = GetPlainTypeFromMainInstruction(parameter, false);
			}
		}

		private IList<IFNode> GetNodesWithRepresentation(IEnumerable<IFNode> nodesToWire) {
			return nodesToWire.Where(t => m_ContactInformations.HasCodedRepresantion(t)).Where(t => !SuppressDatatypeConverter(t)).ToList();
		}

		/// <summary>
		/// Contacts whose ident is a pointer or TimePlus operand are never converted.
		/// </summary>
		private bool SuppressDatatypeConverter(IFNode fNode) {
			return fNode.IsContact && fNode.HasIdent &&
				(fNode.Ident.OperandType == TypeClass.pointer || fNode.Ident.OperandType == TypeClass.TimePlus);
		}

		protected IMacroInstruction CreateMacroInstruction(IFNode fNode, bool simulationPossible=true) {
			return FMakeBlFactory.InstructionsMakeFactory.CreateGateMacroInstruction(fNode, FCodedSystemBlock, simulationPossible);
		}

		/// <summary>
		/// Always builds a gate with the fixed counts 1 and 1 and no macro selector.
		/// </summary>
		protected IMacroInstruction CreateMacroInstruction(GateType gate, TypeClass sourceType, TypeClass destinationType, bool enoIsEnabled = false, bool simulationPossible = true) {
			return FMakeBlFactory.InstructionsMakeFactory.CreateGateMacroInstruction(gate, sourceType, destinationType, FCodedSystemBlock, 1, 1, enoIsEnabled, simulationPossible, MacroSelectorIds.None);
		}

		/// <summary>
		/// Checked in this order: a Variant parameter gives Variant for a CPU communication block
		/// call and Struct otherwise; a call's plain data member gives its type; a CWSTR node gives
		/// DestType for the source side; anything else gives SrcType.
		/// </summary>
		private TypeClass GetPlainTypeFromMainInstruction(IInterfaceParameter parameter, bool isSource) {
			DataType dataType = parameter.DataType;
			if (dataType.OperandType == TypeClass.Variant) {
				if (IsCpuComBlockCall())
					return TypeClass.Variant;
				return TypeClass.Struct;
			}
			ICompileInterfaceMember member;
			if (m_GenericInstruction != null && m_GenericInstruction.IsCall && m_GenericInstruction.TryGetPlainDataMember(parameter, out member))
				return member.TypeData.OperandType;
			if (FNode.GateType == GateType.CWSTR) {
				if (isSource)
					return FNode.DestType;
			}
			return FNode.SrcType;
		}

		private bool IsCpuComBlockCall() {
			return m_GenericInstruction != null && m_GenericInstruction.IsCall && m_GenericInstruction.CalledBlock.IsCpuCommunicationBlock;
		}
	}
}

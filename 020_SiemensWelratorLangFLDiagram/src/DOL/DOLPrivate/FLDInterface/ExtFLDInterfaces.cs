/*
 * Declares the shared vocabulary of the function-diagram object layer: enums for reference states,
 * wiring kinds and gate types, plus interfaces for trees, wires, references, pins and code
 * fragments. None of these members has a body. An IFLDTree exposes its net and root node, compiles
 * into a fragment through Compile, and gives ordered views of its contents through
 * IFLDZIOrderFromNode. Wires hold their ends as IFLDWireConnection, which both part connections
 * and IFLDReference stand behind. Statement generation and debug tracing go through
 * IFLDPlusFragment, which the gate interfaces at the end receive.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL;
using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
	/// <summary>
	/// Values are explicit and start at 0, so default(LREFState) and an unset field both read as
	/// NotAllowed. Members after Call only extend the numbering, so none of the earlier integers
	/// changed.
	/// </summary>
	internal enum LREFState
	{
		NotAllowed = 0,
		Sequence = 1,
		Call = 2,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		Condition = 3,
		/// <summary>
		/// Spelled as it stands; any lookup by name must use this exact spelling.
		/// </summary>
		Unkown = 4,
		// A call part whose called block does not exist (the classic generator reports it) and the kind of an
		// instruction part not yet determined (the compile's location update skips it): only compared, so the next
		// free values.
		NonExisting = 5,
		Undefined = 6,
	}

	/// <summary>
	/// This enum is public, unlike its neighbours, and IFLDTreeReference.CreateFLDRefFromAwlRef
	/// takes it as refType. Implicit values are None = 0, Reference = 1 and Label = 2.
	/// </summary>
	public enum OperandReferenceType
	{
		None,
		Reference,
		Label
	}

	/// <summary>
	/// Implicit values run from 0 to 2, so None is the default of an unset field.
	/// </summary>
	internal enum NotifyHandlerSelector
	{
		None,
		NotifyHandlerNoMergePermitted,
		NotifyHandlerMergeIdentOnly
	}

	/// <summary>
	/// Each member after NoWire is a single distinct bit, so values combine with |, e.g.
	/// ThisPartToPart | ConnectedToPowerline = 0x11. NoWire is 0, so test for it with ==, because
	/// HasFlag(NoWire) is true for every value.
	/// </summary>
	[Flags]
	internal enum PartConnectedWiringKind
	{
		NoWire = 0,
		ThisPartToPart = 1,
		PartToThisPart = 2,
		ReferenceToPart = 4,
		PartToReference = 8,
		ConnectedToPowerline = 0x10,
		/// <summary>
		/// OnlyCoil and OnlyCoilNegated are separate bits, so one value can carry both: 0x20 | 0x40
		/// = 0x60. The same holds for the two contact bits.
		/// </summary>
		OnlyCoil = 0x20,
		OnlyCoilNegated = 0x40,
		OnlyContact = 0x80,
		OnlyContactNegated = 0x100
	}

	/// <summary>
	/// Carries no Flags attribute; members get implicit values 0 to 4, and NotConnected is the
	/// default.
	/// </summary>
	internal enum PartConnectedWiringState
	{
		NotConnected,
		Error,
		ShortWire,
		LongWire,
		Powerline
	}

	/// <summary>
	/// Shares the low four bit names and values with PartConnectedWiringKind (1, 2, 4, 8), but from
	/// 0x10 up the bits differ. ConnectedToPowerline is 0x20 here and 0x10 there, so casting a
	/// value between the two enums turns NotAtAll into ConnectedToPowerline. Undef is 0, so
	/// HasFlag(Undef) is always true.
	/// </summary>
	[Flags]
	internal enum PartConnectionWiringKind
	{
		Undef = 0,
		ThisPartToPart = 1,
		PartToThisPart = 2,
		ReferenceToPart = 4,
		PartToReference = 8,
		NotAtAll = 0x10,
		ConnectedToPowerline = 0x20,
		NotConnectedToPart = 0x40,
		ThisPartToCoil = 0x80
	}

	/// <summary>
	/// Implicit values run from 0 to 3; NotConnectedToPart is the default, and it is unrelated to
	/// the 0x40 bit of the same name in PartConnectionWiringKind.
	/// </summary>
	internal enum PartConnectionWiringState
	{
		NotConnectedToPart,
		NotConnectable,
		CanBeConnected,
		MustBeConnected
	}

	/// <summary>
	/// Undef is 0 and therefore the default; GetNewCompilerTempIdentProvider receives one of these
	/// values.
	/// </summary>
	internal enum UseVirtualNatives
	{
		Undef,
		Auto,
		Disabled,
		Enabled
	}

	/// <summary>
	/// The compiler-bit members either return an IIdent (NextAvailableCompilerBit,
	/// GetNewCompilerBit) or take one (ReturnCompilerBit, NewCompilerBitReference).
	/// NewCompilerBitReference wraps the ident in an IFLDReference, and CompilerNatives exposes the
	/// native idents as a list.
	/// </summary>
	internal interface IFLDTempIdentContainer
	{
		Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ICompilerTempIdentProvider GetNewCompilerTempIdentProvider(UseVirtualNatives useVirtualNatives);

		IList<INativeIdent> CompilerNatives { get; }

		void ClearTempOpStack();

		IIdent NextAvailableCompilerBit();

		void ReturnCompilerBit(IIdent compilerBit);

		void ReturnAllCreatedCompilerBits();

		void MarkAllReturnedCompilerBitsAsUsed();

		IFLDReference NewCompilerBitReference(IIdent ident);

		IIdent GetNewCompilerBit();

		void ClearNativeFlags(IPlusStatement statement);

		void ClearNativesConvertOnly();

		void PurgeCompilerBitRefs();
	}

	/// <summary>
	/// Ties one tree operand to its diagram side (FLDRef, FLDRefID) and its statement-list side
	/// (AWLRefID, SetAWLRef). FLDRefID is read-only, while FLDRef and AWLRefID can be set.
	/// </summary>
	internal interface IFLDTreeReference
	{
		#region '
		IIdent Ident { get; set; }

		IOperand Operand { get; }

		string DisplayName { get; }

		int FLDRefID { get; }

		IFLDReference FLDRef { get; set; }

		IFLDWire Wire { get; set; }

		int WireKey { get; set; }

		int AWLRefID { get; set; }

		IFLDNet Net { get; }

		bool LabelDef { get; set; }

		bool bTemp { get; set; }
		#endregion

		/// <summary>
		/// Both creators return an int. This one takes the net and whether the operand is a plain
		/// reference or a label; CreateAwlRefFromIdent works on one operand index of a statement.
		/// </summary>
		int CreateFLDRefFromAwlRef(IFLDNet net, OperandReferenceType refType);

		int CreateAwlRefFromIdent(IAwlStatementCompiler compiler, IAwlStatement awlSt, int operandIndex);

		void SetAWLRef(IReference zRef);

		void SetFLDRef(IFLDReference zRef);

		bool IsLBit();
	}

	/// <summary>
	/// ConvertTree, CheckTree and AwlCompileTree are independent settable booleans, so nothing in
	/// this contract stops more than one of them from being true at once.
	/// </summary>
	internal interface IFLDTree
	{
		string DebugXmlTree { get; }

		IFLDNet Net { get; }

		IFLDNode Root { get; set; }

		bool PlusTarget { get; set; }

		IFLDTreeReference NetworkLabel { get; set; }

		IList<IFLDNode> LREFCallsWithoutEN { get; set; }

		bool ConvertTree { get; set; }

		bool CheckTree { get; set; }

		bool AwlCompileTree { get; set; }

		string DebugXmlTreeWithAwlToTreeDI { get; }

		bool ConvertToAwlCompileTree();

		bool NeedsSpecialAwlCompileTree();

		int GetNextNodeId();

		bool Compile(IFLDAwlFragment fragment);

		/// <summary>
		/// Both ZI-order getters default reset to false. Calls made through an IFLDTree-typed
		/// reference use this default, whatever default an implementing class declares.
		/// </summary>
		IZIOrderFromTreeProvider GetZIOrderProvider(bool reset = false);

		IFLDZIOrderFromNode GetZIOrder(bool reset = false);

	}

	internal interface IZIOrderFromTreeProvider
	{
		IFLDZIOrderFromNode GetZIOrderForNode(IFLDNode node);
	}

	/// <summary>
	/// Every order except the powerline one comes as a pair: one method yields unique ids and the
	/// other yields objects. Wires and references also have an editor order beside the ZI order,
	/// while parts have a powerline order given only as ids.
	/// </summary>
	internal interface IFLDZIOrderFromNode
	{
		IEnumerable<int> GetAllUIdsInZIOrder();

		IEnumerable<int> GetUIdsOfPartsInZIOrder();

		IEnumerable<IFLDPart> GetPartsInZIOrder();

		IEnumerable<int> GetUIdsOfPartsInPowerlineOrder();

		IEnumerable<int> GetUIdsOfWiresInZIOrder();

		IEnumerable<IFLDWire> GetWiresInZIOrder();

		IEnumerable<int> GetUIdsOfReferencesInZIOrder();

		IEnumerable<IFLDReference> GetReferencesInZIOrder();

		IEnumerable<int> GetUIdsOfWiresInEditorOrder();

		IEnumerable<IFLDWire> GetWiresInEditorOrder();

		IEnumerable<int> GetUIdsOfReferencesInEditorOrder();

		IEnumerable<IFLDReference> GetReferencesInEditorOrder();

		IEnumerable<IFLDNode> GetAllNodesInZIOrder();
	}

	/// <summary>
	/// Inherits IFLDWireConnection, so a reference can sit in a wire's Connections list beside part
	/// connections; AsReference and AsPartConnection give the typed view of an entry.
	/// </summary>
	internal interface IFLDReference : IFLDBaseReference, IFLDNetElement, IHasKey<int>, IFLDWireConnection, INetDebugInformationProvider
	{
		#region '
		OperandState State { get; set; }

		ConversionType ConversionType { get; set; }

		bool Visited { get; set; }

		IFLDReferenceClientData ClientData { get; }

		IFLDPinInstance GetPartPin();

		IFLDPart GetPart();

		/// <summary>
		/// The nullable return lets an implementation report that no location is expected without a
		/// sentinel value.
		/// </summary>
		CrossRefLocation? TryGetExpectedXRefLocation();

		#endregion
	}

	/// <summary>
	/// Delete and TryDelete take the same two flags. A bare call passes true for both
	/// deleteIdentXRef and unconnect; only TryDelete returns a bool.
	/// </summary>
	internal interface IFLDReferenceBuilderHelper
	{
		void Delete(bool deleteIdentXRef = true, bool unconnect = true);

		bool TryDelete(bool deleteIdentXRef = true, bool unconnect = true);
	}

	/// <summary>
	/// Connections holds the wire's ends. AccessHelper offers only counts and enumerations, while
	/// WireBuilder offers the add, remove and delete operations.
	/// </summary>
	internal interface IFLDWire : IFLDNetElement, IHasKey<int>, IGenerate, INetDebugInformationProvider
	{
		IFLDList<IFLDWireConnection> Connections { get; }

		bool Powerline { get; set; }

		IFLDWireClientData ClientData { get; }

		IFLDWireAccessHelper AccessHelper { get; }

		int CountOpenbranches { get; }

		int LeftPartIndex { get; }

		int CommentId { get; set; }

		IFLDWireBuilderHelper WireBuilder { get; }

		void Clear();

		bool IsDependOn(IFLDList<IGenerate> genList);

		bool IsShortCircuitWire();

		/// <summary>
		/// bCheckForExistingConnection defaults to true for calls made through this interface, so
		/// skipping that check needs an explicit false.
		/// </summary>
		bool AddPart(IFLDPart p, IFLDPartConnectionInternalUId pid, bool bCheckForExistingConnection = true);

		IFLDPart GetPart(IFLDPartConnectionInternalUId pid);
	}

	/// <summary>
	/// Keyed by IFLDPartConnectionInternalUId through IHasKey, the same id type that
	/// IFLDWire.AddPart and GetPart take.
	/// </summary>
	internal interface IFLDPinInstance : IHasKey<IFLDPartConnectionInternalUId>, IPin
	{
		string TemplateReferenceType { get; }
		string TemplateReferenceCardinality { get; }

		ISplSwType FixedType { get; }

		bool IsInDir { get; }

		PinDirection Dir { get; }

		Section Section { get; }

		TypeClass Type { get; }

		bool IsParameter { get; }

		/// <summary>
		/// GenerateArray can be replaced whole, while Set below assigns one GenerateCode for a
		/// single generator kind.
		/// </summary>
		GenerateCode[] GenerateArray { get; set; }

		Cardinality Card { get; }

		IFLDFamily Family { get; set; }

		string Name { get; }

		ILibraryParameterInfo LibParameter { get; }

		IList<DataTypeConditions> DataTypeConditions { get; }

		IBlockParameterInfo CallParameter { get; }

		/// <summary>
		/// Nullable, so a pin can report no cross-reference access kind.
		/// </summary>
		CrossRefAccessKind? AccessKind { get; }

		bool AcceptsBool();

		void Set(Fragment.FragmentType generator, GenerateCode code);
	}

	/// <summary>
	/// Wire is settable from the connection side as well, so a connection and the wire's
	/// Connections list are two views that must agree.
	/// </summary>
	internal interface IFLDWireConnection
	{
		IFLDWire Wire { get; set; }

		IFLDPartConnection AsPartConnection { get; }

		IFLDReference AsReference { get; }
	}

	internal interface IFLDViewInfo
	{
		bool Start { get; set; }

		int Height { get; set; }

		int Width { get; set; }

		int XPos { get; set; }

		int YPos { get; set; }
	}

	/// <summary>
	/// The Generate overloads return the produced IPlusStatement and take a languageElementId. The
	/// Generates family takes a part connection and a params object[] of operands, so operand types
	/// are not checked at compile time, and a call with no operands passes an empty array.
	/// </summary>
	internal interface IFLDPlusFragment : IFLDCodeFragment
	{
		IPlusStatementCompiler Compiler { get; }
		IPlusStatement LastStatement { get; }

		PlusGenerator.DebugInfo.IPartStatusCalculator PartStatusCalculator { get; }

		PlusGenerator.DebugInfo.IICPartStatusCalculator IcPartStatusCalculator { get; }

		PlusGenerator.DebugInfo.IDebugOperandSource DebugInfo { get; }

		PlusGenerator.DebugInfo.ILogicCalculator DebugLogic { get; }

		PlusGenerator.DebugInfo.IDebugOperand DebugRlo { get; set; }

		PlusGenerator.DebugInfo.IDebugOperand DebugLadLogicRlo { get; set; }

		PlusGenerator.DebugInfo.IDebugOperand LogicDebugOperand { get; set; }

		IIdentInfo IdentInfo { get; }

		void StoreReadLogicDebugResultFromPlc(int uid);

		bool ConsumeReadLogicDebugResultFromPlc(int uid);

		uint LanguageLevel { get; }

		IPlusStatement Generate(PlusOperator op, int languageElementId);

		IPlusStatement Generate(PlusOperator op, IIdent operand, int languageElementId);

		/// <summary>
		/// Negated is an out parameter, so every implementation must assign it, and callers always
		/// receive it alongside the reference.
		/// </summary>
		IFLDReference GetOperandReferenceFromPart(IFLDPart part, int pinNumber, out bool Negated);

		void AddOperands(IPlusStatement st, IFLDPartConnection con, int opIndex, params object[] operands);

		IIdent GetOperandFromPinID(IFLDPartConnection con, IFLDPartConnectionInternalUId pid);

		IPlusStatement GetLastStatementPlusOffset(int offset);

		void GenerateConstantOperand(IFLDPartConnection con, IBaseStatement st, int opIndex, int constant, TypeClass oTyp, OperandWidth oWidth);

		IPlusStatement Generates(PlusOperator op, IFLDPartConnection con, params object[] operands);

		IPlusStatement GeneratesINV(TypeClass oTyp, PlusOperator op, IFLDPartConnection con, params object[] operands);

		IPlusStatement GeneratesWithType(TypeClass oTyp, PlusOperator op, IFLDPartConnection con, params object[] operands);

		IPlusStatement GeneratesWithCondition(
			Condition relation,
			TypeClass oTyp,
			PlusOperator op,
			IFLDPartConnection con,
			params object[] operands);

		IPlusStatement LoadNegated(IFLDPartConnection c);

		IPlusStatement Not(IFLDPartConnection c);

		/// <summary>
		/// Native idents can be requested per part connection or per net. ReleaseNativeIdent gives
		/// one back together with the statement it relates to.
		/// </summary>
		INativeIdent GetNativeIdent(
			IFLDPartConnection con,
			TypeClass ot);

		INativeIdent GetNativeIdent(
			TypeClass ot,
			IFLDNet net);

		void ReleaseNativeIdent(
			INativeIdent ni,
			IPlusStatement statement);

		IIdent CreateConstantRef(
			TypeClass oTyp,
			IIdentManager identManager,
			long value,
			string constName);

		/// <summary>
		/// A uid can be created from a part connection or straight from a language element id.
		/// </summary>
		int CreateMc7PlusUid(IFLDPartConnection connection);

		int CreateMc7PlusUid(int languageElementId);

		#region PlusTracing
		/// <summary>
		/// Apart from ReadAndCreateDebugInfoForLeaf and IsPreGateInLad, the tracing members return
		/// nothing. The operand that ReadAndCreateDebugInfoForLeaf returns has the same type that
		/// CreateDebugInfoForLeaf takes as leafValue.
		/// </summary>
		void CreateDebugInfoForPowerrail();

		PlusGenerator.DebugInfo.IDebugOperand ReadAndCreateDebugInfoForLeaf(IFLDPartConnection inputConnection);

		void CreateDebugInfoForLeaf(IFLDPartConnection inputConnection, PlusGenerator.DebugInfo.IDebugOperand leafValue);

		void CreateDebugInfoForPreGateOut(IFLDPart preGate, PlusGenerator.DebugInfo.IDebugOperand rloAfterPreGate,
			PlusGenerator.DebugInfo.IDebugOperand logicRlo);

		bool IsPreGateInLad(IFLDPart preGate);

		void CreateDebugInfoForConnectedLineOut(IFLDPartConnection lineOutConnection);

		void CreateDebugInfoForCallParameter(IFLDPartConnection callParameter);

		void CreateDebugInfoForDisabledEnoCall(ICallInfo callInfo);

		void CreateDebugInfoForDisabledEnCall(ICallInfo callInfo);
		#endregion

		/// <summary>
		/// Takes a factory rather than a provider, so the dependency can request a fresh
		/// ICompilerTempIdentProvider each time it calls the Func.
		/// </summary>
		IConvertHelperBaseDependency GetNewConvertHelperBaseDependency(
			Func<ICompilerTempIdentProvider> compilerTempIdentProviderFactory,
			ICompilerUtility compilerUtility, IInstructionInfoManagerInternal instructionInfoManager);
	}

	internal interface IFamilyTemplateInfo
	{
		TemplateType Type { get; }

		TemplatePos Pos { get; }

		string Name { get; }
	}

	internal interface IFLDPolymorphicPartAttributes : IFLDPartAttributes
	{
		int RefId { get; set; }

		int GenericInterfaceUId { get; }

		bool IsSequence { get; set; }

		TypeOfCodeGeneration GetTypeOfCodeGeneration();

		/// <summary>
		/// Delivers four results through out parameters, which every implementation must assign
		/// before returning, even when a dictionary would be empty.
		/// </summary>
		void GetTemplateParameterDictionaries(out string typeOfCompiler,
			out IDictionary<string, ISplSwType> paramNameType,
			out IDictionary<string, string> operationNameType,
			out IDictionary<string, int> cardinalityNameValue);

		void SetGate(GateInterface.IFLDGate gate);

		/// <summary>
		/// Adds one template entry as a type plus a name and value given as strings.
		/// </summary>
		void Add(TemplateType type, string templateName, string templateValue);
	}

	internal interface IFLDTreeToFup : IFLDTree
	{
		/// <summary>
		/// Takes a node and returns an IFLDTree, whereas ToFup works on the tree itself and reports
		/// a bool.
		/// </summary>
		IFLDTree Hijack(IFLDNode root);

		bool ToFup(bool plusTargetForSanityCheck);
	}

	internal interface IFLDWireAccessHelper
	{
		int ConnectionCount { get; }

		IEnumerable<IFLDWireConnection> GetConnections();

		IEnumerable<IFLDReference> GetReferences();

		IEnumerable<IFLDPartConnection> GetPartConnections();

		IEnumerable<IFLDPartConnection> GetConnection(IFLDPart part);
	}

	/// <summary>
	/// Remove and TryRemove each have an index overload and a connection-object overload; the Try
	/// forms return bool and the others return void. Every add method defaults to
	/// ElementAddMode.Append with addIndex -1.
	/// </summary>
	internal interface IFLDWireBuilderHelper
	{
		void Delete(bool deleteLinkedCommentId = true, bool unconnect = true);

		bool TryDelete(bool deleteLinkedCommentId = true, bool unconnect = true);

		bool AddOpenBranch(ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1);

		void Remove(int connectionIndex);

		bool TryRemove(int connectionIndex);

		bool TryRemove(IFLDWireConnection connection);

		void Remove(IFLDWireConnection connection);

		void AddReference(int uid, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1);

		bool TryAddReference(int uid, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1);
		
		void Add(IEnumerable<IFLDWireConnection> iConnections, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1);

		void AddConnection(IFLDWireConnection connection, ElementAddMode addMode = ElementAddMode.Append, int addIndex = -1);
	}

	/// <summary>
	/// Add is overloaded by static type. An IFLDReference or IFLDWire variable picks its own
	/// overload, but the same object held as INetDebugInformationProvider goes to
	/// Add(INetDebugInformationProvider).
	/// </summary>
	internal interface IFldPartsVector
	{
		IList<IFLDPart> PartList { get; }

		IList<IFLDWire> WireList { get; }

		IList<IFLDReference> ReferenceList { get; }

		IEnumerable<INetDebugInformationProvider> Parts { get; }

		IEnumerable<int> UIds { get; }

		void Add(IFLDPart p);

		void Add(IFLDWire w);

		void Add(IFLDReference r);

		void Add(INetDebugInformationProvider ndip);

		bool Remove(IFLDPart p);

		bool Remove(IFLDWire w);

		bool Remove(IFLDReference r);

		/// <summary>
		/// Passing an int selects this uid overload rather than any of the object overloads.
		/// </summary>
		bool Remove(int uid);

		void Clear();

		IFLDPart PartSelector(FldPartsVectorType type);

		IFLDWire WireSelector(FldPartsVectorType type);

		void ClearPartsWires();

		bool ContainsUId(int uid);

		/// <summary>
		/// Takes another vector as the target of the move.
		/// </summary>
		void MoveTo(IFldPartsVector pv);
	}
}

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
	/// <summary>
	/// Values 0 to 211 run without gaps, and the numbering then jumps to 383. Casting an int from
	/// 212 to 382 compiles, but it yields an unnamed value for which Enum.IsDefined is false and
	/// ToString returns the digits.
	/// </summary>
	public enum GateTypeInternal
	{
		A = 0,
		O = 1,
		X = 2,
		Not = 3,
		Sr = 4,
		Rs = 5,
		Sp = 6,
		Se = 7,
		Sd = 8,
		Ss = 9,
		Sf = 10,
		Cud = 11,
		Cu = 12,
		Cd = 13,
		Move = 14,
		S_Move = 15,
		Neg = 16,
		Inv = 17,
		Sin = 18,
		Cos = 19,
		Tan = 20,
		Asin = 21,
		Acos = 22,
		Atan = 23,
		Abs = 24,
		Sqr = 25,
		Sqrt = 26,
		Ln = 27,
		Exp = 28,
		Frac = 29,
		Swap = 30,
		Convert = 31,
		Ceil = 32,
		Floor = 33,
		Round = 34,
		Trunc = 35,
		T_CONV = 36,
		StringConvert = 37,
		Add = 38,
		Sub = 39,
		Mul = 40,
		Div = 41,
		Mod = 42,
		Expt = 43,
		Rl = 44,
		Rr = 45,
		Rla = 46,
		Rra = 47,
		Shl = 48,
		Shr = 49,
		And = 50,
		Or = 51,
		Xor = 52,
		Min = 53,
		Max = 54,
		Concat = 55,
		Find = 56,
		Left = 57,
		Right = 58,
		Eq = 59,
		Ne = 60,
		Gt = 61,
		Lt = 62,
		Ge = 63,
		Le = 64,
		PContact = 65,
		NContact = 66,
		PBox = 67,
		NBox = 68,
		PCoil = 69,
		NCoil = 70,
		Contact = 71,
		Coil = 72,
		SCoil = 73,
		RCoil = 74,
		ResetIECTimerCoil = 75,
		CoilTP = 76,
		CoilTON = 77,
		CoilTOF = 78,
		CoilTONR = 79,
		CuCoil = 80,
		CdCoil = 81,
		SpCoil = 82,
		SeCoil = 83,
		SdCoil = 84,
		SsCoil = 85,
		SfCoil = 86,
		ScCoil = 87,
		PtCoil = 88,
		Save = 89,
		Jump = 90,
		JumpNot = 91,
		SvCoil = 92,
		IlCoil = 93,
		TrCoil = 94,
		WCoil = 95,
		Return = 96,
		ReturnFalse = 97,
		ReturnTrue = 98,
		ReturnValue = 99,
		McrOpen = 100,
		McrClose = 101,
		Mcra = 102,
		Mcrd = 103,
		Openbranch = 104,
		OpenDB = 105,
		OpenDI = 106,
		FcCoil = 107,
		CallBox = 108,
		Limit = 109,
		Sel = 110,
		Mux = 111,
		Demux = 112,
		EqFlag = 113,
		NeFlag = 114,
		GtFlag = 115,
		LtFlag = 116,
		GeFlag = 117,
		LeFlag = 118,
		UoFlag = 119,
		BrFlag = 120,
		OvFlag = 121,
		OsFlag = 122,
		InRange = 123,
		FieldRead = 124,
		FieldWrite = 125,
		Scale = 126,
		Normalize = 127,
		Mid = 128,
		Replace = 129,
		Delete = 130,
		Insert = 131,
		OK = 132,
		NOT_OK = 133,
		Inc = 134,
		Dec = 135,
		MoveBlockI = 136,
		MoveBlockU = 137,
		FillBlockI = 138,
		FillBlockU = 139,
		Calc = 140,
		SwitchGate = 141,
		JmpList = 142,
		OutRange = 143,
		SBitfield = 144,
		RBitfield = 145,
		TP = 146,
		TON = 147,
		TOF = 148,
		TONR = 149,
		CTU = 150,
		CTD = 151,
		CTUD = 152,
		Enco = 153,
		Deco = 154,
		Len = 155,
		S_Conv = 156,
		T_Sub = 157,
		T_Add = 158,
		T_Diff = 159,
		T_Combine = 160,
		Tab = 161,
		TabOperand = 162,
		TabOpenbranch = 163,
		Nop = 164,
		Wire = 165,
		GetError = 166,
		GetErrorID = 167,
		MultiRungRoot = 168,
		LREFGate = 169,
		PolymorphicCallBoxGate = 170,
		PolymorphicNoENOCallBoxGate = 171,
		S_Comp = 172,
		T_Comp = 173,
		MAX_LEN = 174,
		Runtime = 175,
		GetBlockName = 176,
		IS_ARRAY = 177,
		IS_NULL = 178,
		NOT_NULL = 179,
		EQ_Type = 180,
		EQ_TypeOfDB = 181,
		EQ_ElemType = 182,
		NE_Type = 183,
		NE_TypeOfDB = 184,
		NE_ElemType = 185,
		CountOfElements = 186,
		VariantGet = 187,
		VariantPut = 188,
		AssignmentAttempt = 189,
		Joker = 190,
		Lower_Bound = 191,
		Upper_Bound = 192,
		Scatter = 193,
		Scatter_Blk = 194,
		Gather = 195,
		Gather_Blk = 196,
		Undef = 197,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		ADD = 198,
		AFldAnd = 199,
		AFldAssignment = 200,
		AFldCall = 201,
		AFldCoil = 202,
		AFldContact = 203,
		AFldContactNC = 204,
		AFldOr = 205,
		AFldXOR = 206,
		AND = 207,
		ArithmeticalGate = 208,
		BlockCall = 209,
		CALL = 210,
		CALLCOND = 211,
		/// <summary>
		/// From here to XOR (513) the values follow the ordinal alphabetical order of the names, so
		/// uppercase letters sort before lowercase ones, as with DB_O before DataIn.
		/// </summary>
		CallSymbolicBox = 383,
		DB_O = 384,
		DataIn = 385,
		DataOut = 386,
		EQ = 387,
		EXLUSIVE_OR = 388,
		FIFO = 389,
		FIFO_EN_EMPTY = 390,
		FldAnd = 391,
		FldCmpEqualVarOrConst = 392,
		FldCmpGreaterEqVarOrConst = 393,
		FldCmpGreaterVarOrConst = 394,
		FldCmpLessVarOrConst = 395,
		FldCmpUnequalVarOrConst = 396,
		FldCoil = 397,
		FldCoilSet = 398,
		FldContact = 399,
		FldContactNot = 400,
		FldOr = 401,
		FldXOR = 402,
		GATE_BAB = 403,
		GATE_BAO = 404,
		GATE_BAZ = 405,
		GATE_INTERNAL_MERGE = 406,
		GATE_INTERNAL_SMV = 407,
		GQ_ConvD2I = 408,
		GQ_ConvI2I = 409,
		GateTypeAND = 410,
		GateTypeBoundAND = 411,
		GateTypeBoundNOR = 412,
		GateTypeBoundOR = 413,
		GateTypeClose = 414,
		GateTypeCoilNEdge = 415,
		GateTypeCoilNeg = 416,
		GateTypeCoilPEdge = 417,
		GateTypeCoilPos = 418,
		GateTypeCoilReset = 419,
		GateTypeCoilSet = 420,
		GateTypeContactEdgeExt = 421,
		GateTypeContactEdgeSel = 422,
		GateTypeContactEdgeSelNeg = 423,
		GateTypeContactNC = 424,
		GateTypeContactNEdge = 425,
		GateTypeContactNO = 426,
		GateTypeContactPEdge = 427,
		GateTypeExtendableNOT = 428,
		GateTypeNAND = 429,
		GateTypeNOR = 430,
		GateTypeNXOR = 431,
		GateTypeNXOR2 = 432,
		GateTypeOR = 433,
		GateTypeOpen = 434,
		GateTypeXOR = 435,
		GateTypeXOR2 = 436,
		GetGate = 437,
		INCLUSIVE_OR = 438,
		InstrCall = 439,
		InstructionBox = 440,
		Jmp = 441,
		Jmpc = 442,
		Jmpcj = 443,
		Jmpcn = 444,
		Jmpcnj = 445,
		Jmpj = 446,
		Jmpn = 447,
		Jmpnj = 448,
		JumpLabel = 449,
		JumpLabelClosingBranch = 450,
		LIB = 451,
		LIFO = 452,
		LIFO_EN_EMPTY = 453,
		LREFC = 454,
		LeaveAddressArea = 455,
		Logic = 456,
		LogicBox = 457,
		MCRBegin = 458,
		MCREnd = 459,
		MOVE_P = 460,
		MUL = 461,
		M_Symbol = 462,
		MasterControlRelayStop = 463,
		MoveBoxGate = 464,
		MoveDown = 465,
		MoveUp = 466,
		MuxDInt = 467,
		MuxDWInt = 468,
		MuxDWord = 469,
		MuxLInt = 470,
		NAND = 471,
		NOpenDB = 472,
		NOpenDI = 473,
		None = 474,
		NormallyClosed = 475,
		NormallyOpen = 476,
		OL_Coil = 477,
		OR = 478,
		O_Coil = 479,
		PutGate = 480,
		RCV_BA = 481,
		RCoilR = 482,
		RCoilRiaR = 483,
		RLONc = 484,
		RLONo = 485,
		ROL = 486,
		ROR = 487,
		Reset = 488,
		ResetUDTCoil = 489,
		ResetUDTIECCounterCoil = 490,
		ReturnCall = 491,
		ReturnCallExit = 492,
		Rol = 493,
		Ror = 494,
		SEND_BA = 495,
		SHL = 496,
		SHR = 497,
		Set = 498,
		SetUDTCoil = 499,
		SetUDTIECCounterCoil = 500,
		SpIEC = 501,
		SpIECUnconditional = 502,
		SpUnconditional = 503,
		TofCoil = 504,
		TonCoil = 505,
		TonrCoil = 506,
		TpCoil = 507,
		UDI = 508,
		VariableBox = 509,
		WordAnd = 510,
		WordOr = 511,
		WordXor = 512,
		XOR = 513,
		/// <summary>
		/// eq and gt reuse the values of Eq (59) and Gt (61), so eq == Eq is true and ToString of
		/// 59 may print either name. EQ (387) is a separate value.
		/// </summary>
		eq = Eq, // the compare contact names the compare gates in lower case
		gt = Gt,
		/// <summary>
		/// The numbering skips 514 and 515, which the two aliases above did not take, and continues
		/// at 516.
		/// </summary>
		NfOperand1 = 516,
		OverflowOperand1 = 517,
		Terminal = 518,
	}

	/// <summary>
	/// BinaryIn1 takes the general IFLDCodeFragment, whereas IFLDCallBoxGate.GenerateCall and
	/// IFLDABCOutGate.GenerateForPlus require an IFLDPlusFragment.
	/// </summary>
	internal interface IFLDBinaryGate : IFLDEnBoxGate, IFLDBoxGate, IFLDGate
	{
		void BinaryIn1(IFLDPartConnection con, IFLDCodeFragment fragment);

		bool JumpIsRequiredForENGeneration();
	}

	internal interface IFLDCallBoxGate : IFLDEnBoxGate, IFLDBoxGate, IFLDGate
	{
		/// <summary>
		/// Receives both the callee and the instance data block as references, along with the
		/// callee's interface info, and returns the generated call statement.
		/// </summary>
		IPlusStatement GenerateCall(IFLDPlusFragment frag, PlusOperator op, IFLDPartConnection con, IFLDReference callee, IBlockInterfaceInfo blockBlockInterfaceInfo, IFLDReference iDB);
	}

	internal interface IFLDCallParser
	{
		void Parse(IFLDNode current, IFLDPlusFragment frag);
	}

	internal interface IFLDABCOutGate : IFLDEnBoxGate, IFLDBoxGate, IFLDGate
	{
		void GenerateForPlus(IFLDPartConnection con, IFLDPlusFragment frag);
	}

	/// <summary>
	/// Every member returns a Condition and takes a bNegated flag. The GateTypeInternal overload
	/// can receive the compare members Eq to Le (59 to 64), including the lowercase aliases eq and
	/// gt, which carry the same values.
	/// </summary>
	internal interface IFLDCompareBaseGate
	{
		Condition GetRelation(bool bNegated);

		Condition GetRelation(GateTypeInternal type, bool bNegated);
		Condition GetInverseRelation(Condition inRelation, bool bNegated);

		Condition GetRelation(Condition inRelation, bool bNegated);

		Condition GetOppositeRelation(Condition inRelation, bool bNegated);
	}
}

using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
	/// <summary>
	/// Describes a simple, absolute access.
	/// </summary>
	public interface ISimpleAccessWrapper : IIdentWrapper, IAccessObjectsInfo
	{
		uint AbsOffset { get; }

		OperandRange Range { get; }

		string AbsDispString { get; }

		bool IsBlTag { get; }
		
		IBLTag BlTag { get; }
		
		/// <summary>
		/// Option holds no value when no tag is found.
		/// </summary>
		Option<ITag> Tag { get; }

		SimpleAccessModifier SimAccModifier { get; }
	}

	/// <summary>
	/// Every value is a separate bit, so kinds can be combined; AufDbBlockAccess is out of numeric
	/// order but still its own bit.
	/// </summary>
	[Flags]
	public enum IdentKind
	{
		/// <summary>
		/// Zero means no kind, so HasFlag(Unknown) is always true and cannot be used as a test.
		/// </summary>
		Unknown = 0,
		InterfaceAccess = 1,
		GlobalAccess = 2,
		DBBlockAccess = 4,
		AufDbBlockAccess = 4096,
		CodeBlockAccess = 8,
		SimpleAccess = 16,
		Constant = 32,
		DataAccess = 64,
		MultiInstanceAccess = 128,
		InstanceDataBlockCall = 256,
		Label = 512,

		LibraryBlockCall = 1024,
		IsFCCall = 2048,
		// The name CalledFCInfo gives the kind of an FC call.
		CallFC = IsFCCall,

		// Kinds the safety editors (055) test: an interface access, data access and a named constant are the kinds
		// above; the others take free bits (GetIdentKind sets none of them, so their tests read false).
		INTERFACE_ACCESS = InterfaceAccess,
		DATA = DataAccess,
		NAMED_CONST = Constant,
		INSTANCE = 8192,
		GLOBALDB = 16384,
		SHARED_GLOBALDB = 32768,
		UNARCHIVED = 65536,
		OB_DB = 131072,
		FOC_PIN = 262144,
		Variable = 524288,
		DataBlockWholeData = 1048576,

		// The names 050's F-compiler tests idents with (aliases of the same bits: local = interface access, global DB
		// and direct DB access = DB block access, absolute process image/marker/address access = simple access).
		GlobalAccessIdent = GlobalAccess,
		Global = GlobalAccess,
		LocalAccessIdent = InterfaceAccess,
		LocalAccess = InterfaceAccess,
		Local = InterfaceAccess,
		LocalVariable = InterfaceAccess,
		eInterfaceAccess = InterfaceAccess,
		InterfaceAccessWrapper = InterfaceAccess,
		DBDirect = DBBlockAccess,
		DataBlock = DBBlockAccess,
		GlobalDB = DBBlockAccess,
		ConstantIdent = Constant,
		IDENT_KIND_CONSTANT = Constant,
		ConstAccess = Constant,
		Multi = MultiInstanceAccess,
		Instance = InstanceDataBlockCall,
		eFB = InstanceDataBlockCall,
		ProcessImage = SimpleAccess,
		MarkerIdent = SimpleAccess,
		Address = SimpleAccess,
		DataOperand = DataAccess,
		FLibraryFBlock = LibraryBlockCall,
		// More names 050's semantic checks and value builders test: a block interface, local area or single parameter
		// access is an interface access, a tag or symbol a global access, an IDB or static DB access a DB block access, a
		// data reference a data access; the kinds GetIdentKind does not tell take free bits (their tests read false).
		BlockInterface = InterfaceAccess,
		LocalArea = InterfaceAccess,
		OneParameter = InterfaceAccess,
		Tag = GlobalAccess,
		Symbol = GlobalAccess,
		IdbOrStaticDb = DBBlockAccess,
		DataRef = DataAccess,
		VARIABLE = Variable,
		AnyUdt = 2097152,
		ArrayOfBools = 4194304,
		CONNECTION = 8388608,
		ComplexMember = 16777216,
		DecoratedMember = 33554432,
		ElementaryMember = 67108864,
		ErrorHandingDataBlock = 134217728,
		FGenericInterfaceBlock = 268435456,
		Name = 536870912,
		Single = 1073741824,
		Vbs = int.MinValue,

		// The names 053's V13 signature calculation and 054's signature ident wrappers test idents with (aliases of
		// the same bits, matched by the parallel tests of the two parts: a multi-instance access, a DB block access,
		// an interface access, a global access, a simple (I/O) access, a constant, data access, a code block call).
		// An instance DB's static members are the instance kind; the lowercase names are those 054's own wrappers
		// report (ensureNotStrucComponent: data, which every wrapper but a label reports).
		MultiInstance = MultiInstanceAccess,
		KindStart = MultiInstanceAccess,
		multiCall = MultiInstanceAccess,
		InstanceDBCall = InstanceDataBlockCall,
		directCall = InstanceDataBlockCall,
		InstanceDataBlock = INSTANCE,
		KindStatic = INSTANCE,
		instance = INSTANCE,
		DBAccess = DBBlockAccess,
		DBBlock = DBBlockAccess,
		KindDb = DBBlockAccess,
		InterfaceMemberAccess = InterfaceAccess,
		InterfaceMember = InterfaceAccess,
		AnyInterface = InterfaceAccess,
		GlobalMemberAccess = GlobalAccess,
		F_Local_global = GlobalAccess,
		Identifier = GlobalAccess,
		QualifiedSymbol = GlobalAccess,
		IdentLit = SimpleAccess,
		I_O = SimpleAccess,
		tag = SimpleAccess,
		ConstantBlockMemberAccess = Constant,
		constant = Constant,
		FOperand = DataAccess,
		Operand = DataAccess,
		ensureNotStrucComponent = DataAccess,
		Call = CodeBlockAccess,
		callInstance = CodeBlockAccess,
		block = CodeBlockAccess,
		SystemBlockCall = LibraryBlockCall,
		label = Label,
		noKind = Unknown,
		// The kinds 067's OPC UA supplements count a fail-safe member access with (consumer members are read as inputs,
		// provider members written and read): both are the data access; the member's consumer or provider cache decides.
		InputKind = DataAccess,
		InOut = DataAccess,
		// The kinds 073's F-FOM references test (aliases): a UDT-typed access (as 050's semantic analyzer tests AnyUdt with
		// HasUdt), and a data block named as a whole (as 055 tests DataBlockWholeData with the data block base).
		E_Data_UDT = AnyUdt,
		UDT = AnyUdt,
		IKDBSpecification = DataBlockWholeData,
	}
}

using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
	/// <summary>
	/// Operand ranges.
	/// </summary>
	[PublicUse]
	public enum OperandRange
	{
		/// <summary>
		/// No operand.
		/// </summary>
		None = 0,

		/// <summary>
		/// Periphery.
		/// </summary>
		Peripherie = 1,

		/// <summary>
		/// Inputs only.
		/// </summary>
		Input = 2,

		/// <summary>
		/// Output only.
		/// </summary>
		Output = 3,

		/// <summary>
		/// Memory.
		/// </summary>
		Memory = 4,

		/// <summary>
		/// Data.
		/// </summary>
		Data = 5,

		/// <summary>
		/// Extended data.
		/// </summary>
		XData = 6,

		/// <summary>
		/// Temps.
		/// </summary>
		Local = 7,

		/// <summary>
		/// Timers.
		/// </summary>
		Timer = 8,

		/// <summary>
		/// Counters.
		/// </summary>
		Counter = 9,

		/// <summary>
		/// Constants.
		/// </summary>
		Const = 10,

		/// <summary>
		/// Extern.
		/// </summary>
		Extern = 11,

		/// <summary>
		/// Functions FC only.
		/// </summary>
		FC = 12,

		/// <summary>
		/// Function blocks FB only.
		/// </summary>
		FB = 13,

		/// <summary>
		/// System functions FC only.
		/// </summary>
		SFC = 14,

		/// <summary>
		/// System function blocks FB only.
		/// </summary>
		SFB = 15,

		/// <summary>
		/// OS.
		/// </summary>
		OS = 17,

		/// <summary>
		/// OV.
		/// </summary>
		OV = 18,

		/// <summary>
		/// GT.
		/// </summary>
		GT = 19,

		/// <summary>
		/// LT.
		/// </summary>
		LT = 21,

		/// <summary>
		/// UO.
		/// </summary>
		UO = 22,

		/// <summary>
		/// NE.
		/// </summary>
		NE = 23,

		/// <summary>
		/// EQ.
		/// </summary>
		EQ = 25,

		/// <summary>
		/// GE.
		/// </summary>
		GE = 27,

		/// <summary>
		/// LE.
		/// </summary>
		LE = 29,

		/// <summary>
		/// BIE.
		/// </summary>
		BIE = 31,

		/// <summary>
		/// System data blocks.
		/// </summary>
		SDB = 43,

		/// <summary>
		/// A specific organization block (or Any).
		/// </summary>
		OB = 50,

		/// <summary>
		/// User-defined type.
		/// </summary>
		UDT = 51,

		/// <summary>
		/// Peripheral inputs.
		/// </summary>
		PInput = 55,

		/// <summary>
		/// Peripheral outputs.
		/// </summary>
		POutput = 56,

		/// <summary>
		/// DB retain.
		/// </summary>
		DB_Retain = 60,

		/// <summary>
		/// DB volatile.
		/// </summary>
		DB_Volatile = 61,

		/// <summary>
		/// Operandranges for DB access.
		/// "TS local".
		/// </summary>
		TsL = 62,

		/// <summary>
		/// Absolute DB access.
		/// "TS volatile".
		/// </summary>
		TsV = 63,

		/// <summary>
		/// Value to which only Any can spec to.
		/// </summary>
		V = 64,
		// Names the block logic's STL statements, checks and code generation give.
		I = Input,
		Q = Output,
		M = Memory,
		L = Local,
		T = Timer,
		P = Peripherie,
		CONSTANT = Const,
		ConstRange = Const,
		NoRange = None,
		UNDEFINED = None,
		DB = 65,
		DI = 66,
		RefRange = 67,
		BLOCK_DI = 68,
		PokeQ = 69,
		DUMMY = 70,
		BLOCK_DB = 71,
		CDI = 72,
		CDB = 73,
		COUNTER = Counter,
		TIMER = Timer,
		PeekQ = 74,
		NONE = None,
		INSTANCE = 75,
		LOCAL = Local,
		Dbblock = 76,
		OpDI0_Database = 77,
		OpDB0_Database = 78,
		DataBlock = 79,
		DataBlockOfInstance = 80,
		FUNCTION = 81,
		SdbKeyWord = 82,
		EMPTY_ADDRESS = 83,
		SBLOCK = 84,
		InstanceDataBlock = 85,
		GLOBAL = 86,
		Immediate = 87,
		CxB = 88,
		PERIPHERYWHENREAD = 89,
		OtLocalData = 90,
		OtInstData = 91,
		PI = 92,
		PQ = 93,
		OPERANDAREA_SYSVARS = 94,
		UDB = 95,
		PIB = 96,
		PQB = 97,
		V23L = 98,
		V32L = 99,
		V23R = 100,
		V33R = 101,
		V50 = 102,
		RangeTimer = 103,
		RangeCounter = 104,
		GlobalDataBlock = 105,
		Parameter = 106,
		TimerRange = 107,
		Default = 108,
		OpInput = 109,
		OpOutput = 110,
		OpNone = 111,
		FUNCTIONBLOCK = 112,
		MSTRING = 113,
		ADR_NCON = 114,
		MSTRING_C = 115,
		ADR_CON = 116,
		UNKNOWN = 117,
		LocalIn_ = 118,
		CharVarRange = 119,
		DateVarRange = 120,
		DrbRange = 121,
		InstRange_T = 122,
		InstRange_Z = 123,
		InstRange = 124,
		Range_Interface = 125,
		OperandNum = 126,
		OperandDi = 127,
		RNG_TMP = 128,
		RNG_ISMP = 129,
		BNONE = 130,
		RNG_I = 131,
		RNG_TSDB = 132,
		RNG_IDB = 133,
		DIX = 134,
		Temporary = 135,
		DBAny = 136,
		DIAny = 137,
		ConstantHex = 138,
		eL = 139,
		aL = 140,
		eP = 141,
		aP = 142,
		pQ_IE = 143,
		pQ_IA = 144,
		pQ_IEIA = 145,
		O = 146,
		POSTCON = 147,
		PRECON = 148,
		CONDITION_CODE = 149,
		DBBlock = Dbblock,
		CMARKER = 150,
		CINPUT = 151,
		COUTPUT = 152,
		Empty = 153,
		Static = 154,
		Retain = 155,
		DynObject = 156,
		TIMER_NON_RETENTIVE = 157,
		TIMER_RETENTIVE = 158,
		BLOCK = 159,
		CallParameter = 160,
		CallParameterIncludingTemp = 161,
		CallParameterIncludingTempAndConstants = 162,
		DBGLOBAL = 163,
		INST = 164,
		INST_ACCESS = 165,
		INSTDB = 166,
		ExternalInput = 167,
		ExternalOutput = 168,
		IpiNValues = 169,
		OpiNValues = 170,
		OtLocalDataFlat = 171,
		OtDataBlock = 172,
		OtInstDataFlat = 173,
		OtInstanceDataBlock = 174,
		OtParam = 175,
		OtConstant = 176,
		LocDbd = 177,
		Instance = INSTANCE,
		Fb = FB,
		Fc = FC,
		LocOb = 178,
		Sfb = SFB,
		Sfc = SFC,
		Z = 179,
		SystemDataBlock = 180,
		Standard = 181,
		SystemMemory = 182,
		BlockData = 183,
		SystemDataBlockOrFBD = 184,
		TempOfFBDStepLoop = 185,
		GivenFBDStepLoopTemp = 186,
		CounterRange = 187,
		MethodInstanceRange = 188,
		InstanceRange = 189,
		GlobalDBRange = 190,
		InstanceDBRange = 191,
		LocalStartAddressRange = 192,
		Unknown = UNKNOWN,
		InputInstanceBlock = 193,
		InputInstanceArea = 194,
		SimaticFB = 195,
		SimaticSFB = 196,
		OpMb = 197,
		OpMb2to57 = 198,
		OpMbSEA = 199,
		OpMb2to63 = 200,
		SYSTEMFUNCTION = 201,
		SYSTEMFUNCTIONBLOCK = 202,
		BIT_MEMORY = 203,
		FBLocal1 = 204,
		DBRegister2 = 205,
		LocalVarRange = 206,
		InstRange_A = 207,
		InstRange_X = 208,
		InstRange_AnyType = 209,
		Area = 210,
		TimerNumber = 211,
		CounterNumber = 212,
		ZTimer = 213,
		P_PERIPHERY = 214,
		MEMORY = Memory,
		INTERFACE = 215,
		TEMP = 216,
		VM = 217,
		BitField = 218,
		OperandAny = 219,
		OperandV = 220,
		OperandB = 221,
		Db = DB,
		Status = 222,
		// Names the block logic's STL check gives.
		NoOperand = None,
		UNDEF = None,
		CC = 223,
		LCLPTR = 224,
		GLOBPTR = 225,
		POE = 226,
		IOE = 227,
		DIW = 228,
		CodeBlock = 229,
		LOCPTR = 230,
		RP_SB = 231,
		ENO = 232
	}
}

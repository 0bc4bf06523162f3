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
		// Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
		DataBlock = 65,
		INVALID = 66,
		Invalid = INVALID,
		LocalDataBlock = 67,
		MW = 68,
		PeripheralInput = 69,
		PeripheralOutput = 70,
		SharedDataBlock = 71,
		undef = 72,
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
		DB = 73,
		DI = 74,
		RefRange = 75,
		BLOCK_DI = 76,
		PokeQ = 77,
		DUMMY = 78,
		BLOCK_DB = 79,
		CDI = 80,
		CDB = 81,
		COUNTER = Counter,
		TIMER = Timer,
		PeekQ = 82,
		NONE = None,
		INSTANCE = 83,
		LOCAL = Local,
		Dbblock = 84,
		OpDI0_Database = 85,
		OpDB0_Database = 86,
		DataBlockOfInstance = 87,
		FUNCTION = 88,
		SdbKeyWord = 89,
		EMPTY_ADDRESS = 90,
		SBLOCK = 91,
		InstanceDataBlock = 92,
		GLOBAL = 93,
		Immediate = 94,
		CxB = 95,
		PERIPHERYWHENREAD = 96,
		OtLocalData = 97,
		OtInstData = 98,
		PI = 99,
		PQ = 100,
		OPERANDAREA_SYSVARS = 101,
		UDB = 102,
		PIB = 103,
		PQB = 104,
		V23L = 105,
		V32L = 106,
		V23R = 107,
		V33R = 108,
		V50 = 109,
		RangeTimer = 110,
		RangeCounter = 111,
		GlobalDataBlock = 112,
		Parameter = 113,
		TimerRange = 114,
		Default = 115,
		OpInput = 116,
		OpOutput = 117,
		OpNone = 118,
		FUNCTIONBLOCK = 119,
		MSTRING = 120,
		ADR_NCON = 121,
		MSTRING_C = 122,
		ADR_CON = 123,
		UNKNOWN = 124,
		LocalIn_ = 125,
		CharVarRange = 126,
		DateVarRange = 127,
		DrbRange = 128,
		InstRange_T = 129,
		InstRange_Z = 130,
		InstRange = 131,
		Range_Interface = 132,
		OperandNum = 133,
		OperandDi = 134,
		RNG_TMP = 135,
		RNG_ISMP = 136,
		BNONE = 137,
		RNG_I = 138,
		RNG_TSDB = 139,
		RNG_IDB = 140,
		DIX = 141,
		Temporary = 142,
		DBAny = 143,
		DIAny = 144,
		ConstantHex = 145,
		eL = 146,
		aL = 147,
		eP = 148,
		aP = 149,
		pQ_IE = 150,
		pQ_IA = 151,
		pQ_IEIA = 152,
		O = 153,
		POSTCON = 154,
		PRECON = 155,
		CONDITION_CODE = 156,
		DBBlock = Dbblock,
		CMARKER = 157,
		CINPUT = 158,
		COUTPUT = 159,
		Empty = 160,
		Static = 161,
		Retain = 162,
		DynObject = 163,
		TIMER_NON_RETENTIVE = 164,
		TIMER_RETENTIVE = 165,
		BLOCK = 166,
		CallParameter = 167,
		CallParameterIncludingTemp = 168,
		CallParameterIncludingTempAndConstants = 169,
		DBGLOBAL = 170,
		INST = 171,
		INST_ACCESS = 172,
		INSTDB = 173,
		ExternalInput = 174,
		ExternalOutput = 175,
		IpiNValues = 176,
		OpiNValues = 177,
		OtLocalDataFlat = 178,
		OtDataBlock = 179,
		OtInstDataFlat = 180,
		OtInstanceDataBlock = 181,
		OtParam = 182,
		OtConstant = 183,
		LocDbd = 184,
		Instance = INSTANCE,
		Fb = FB,
		Fc = FC,
		LocOb = 185,
		Sfb = SFB,
		Sfc = SFC,
		Z = 186,
		SystemDataBlock = 187,
		Standard = 188,
		SystemMemory = 189,
		BlockData = 190,
		SystemDataBlockOrFBD = 191,
		TempOfFBDStepLoop = 192,
		GivenFBDStepLoopTemp = 193,
		CounterRange = 194,
		MethodInstanceRange = 195,
		InstanceRange = 196,
		GlobalDBRange = 197,
		InstanceDBRange = 198,
		LocalStartAddressRange = 199,
		Unknown = UNKNOWN,
		InputInstanceBlock = 200,
		InputInstanceArea = 201,
		SimaticFB = 202,
		SimaticSFB = 203,
		OpMb = 204,
		OpMb2to57 = 205,
		OpMbSEA = 206,
		OpMb2to63 = 207,
		SYSTEMFUNCTION = 208,
		SYSTEMFUNCTIONBLOCK = 209,
		BIT_MEMORY = 210,
		FBLocal1 = 211,
		DBRegister2 = 212,
		LocalVarRange = 213,
		InstRange_A = 214,
		InstRange_X = 215,
		InstRange_AnyType = 216,
		Area = 217,
		TimerNumber = 218,
		CounterNumber = 219,
		ZTimer = 220,
		P_PERIPHERY = 221,
		MEMORY = Memory,
		INTERFACE = 222,
		TEMP = 223,
		VM = 224,
		BitField = 225,
		OperandAny = 226,
		OperandV = 227,
		OperandB = 228,
		Db = DB,
		Status = 229,
		// Names the block logic's STL check gives.
		NoOperand = None,
		UNDEF = None,
		CC = 230,
		LCLPTR = 231,
		GLOBPTR = 232,
		POE = 233,
		IOE = 234,
		DIW = 235,
		CodeBlock = 236,
		LOCPTR = 237,
		RP_SB = 238,
		ENO = 239,
	}
}

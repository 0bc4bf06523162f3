using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
	/// <summary>
	/// Operand ranges. S7FInputIn and S7FOutputIn are the controller's area ids of an F-module's channel data: values
	/// of the stand-in controller's own, distinct from all others.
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
		A = 73,
		AR1 = 74,
		AR2 = 75,
		ARRAY_BIT = 76,
		Aam = 77,
		Coil = 78,
		CounterRange = 79,
		DB = Data,
		DI = XData,
		DataArea = 82,
		DbAccess = 83,
		E = 84,
		Eam = 85,
		Eamtz = 86,
		EamtzSByteArea = 87,
		GlobalMemory = 88,
		I = Input,
		IOPar = 90,
		InputGarnovio = 91,
		InstanceDataBlock = 92,
		InstanceFb = 93,
		IpAccess = 94,
		L = Local,
		LData = 96,
		LStackMemory = 97,
		M = Memory,
		Marker = 99,
		MpAccess = 100,
		NONE = None,
		NoOperand = 101,
		NotAssigned = 102,
		OR_NONE = 103,
		OutputPab = 104,
		PID = 105,
		Q = Output,
		QpAccess = 107,
		STRUCTURE_BIT = 108,
		STRUCTURE_BYTE = 109,
		STRUCTURE_WORD = 110,
		T = Timer,
		TPar = 112,
		Test = 113,
		TimerRange = 114,
		Undefinded = 115,
		Undefined = 116,
		Unknown = 117,
		Z = Counter,
		_ = 119,
		localOp = 120,
		peripheralInput = 121,
		peripheralOutput = 122,
		simMem = 123,
		simMemBit = 124,
		InputPeripheral = 125,
		InputPeripheralArea = 126,
		OutputPeripheral = 127,
		OutputPeripheralArea = 128,
		VALUES_QUERY = 129,
		IN = 130,
		OUT = 131,
		AccessBySymbolOrAbsoluteValue = 132,
		LocalData = 133,
		Parameter = 134,
		IECTimer = 135,
		Inputs = 136,
		Outputs = 137,
		Ios = 138,
		Ils = 139,
		Microcode = 140,
		AccuAR1 = 141,
		MEMBER_BIT = 142,
		MEMBER_BIT_SIMACCMODIFIER = 143,
		MEMBER_BYTE = 144,
		MEMBER_BYTE_SIMACCMODIFIER = 145,
		LONG_BIT = 146,
		LONG_BIT_SIMACCMODIFIER = 147,
		IO = 148,
		DBX = 149,
		PII = 150,
		ZEROPOINT = 151,
		Others = 152,
		PAR1 = 153,
		PAR2 = 154,
		CPU_BATTERY = 155,
		CPU_BATTERY_TIME = 156,
		TIMERS = 157,
		P = Peripherie,
		CONSTANT = Const,
		ConstRange = Const,
		NoRange = None,
		UNDEFINED = None,
		RefRange = 158,
		BLOCK_DI = 159,
		PokeQ = 160,
		DUMMY = 161,
		BLOCK_DB = 162,
		CDI = 163,
		CDB = 164,
		COUNTER = Counter,
		TIMER = Timer,
		PeekQ = 165,
		INSTANCE = XData,
		LOCAL = Local,
		Dbblock = 167,
		OpDI0_Database = 168,
		OpDB0_Database = 169,
		DataBlockOfInstance = 170,
		FUNCTION = FC,
		SdbKeyWord = 172,
		EMPTY_ADDRESS = 173,
		SBLOCK = 174,
		GLOBAL = Data,
		Immediate = 176,
		CxB = 177,
		PERIPHERYWHENREAD = 178,
		OtLocalData = 179,
		OtInstData = 180,
		PI = 181,
		PQ = 182,
		OPERANDAREA_SYSVARS = 183,
		UDB = 184,
		PIB = PInput,
		PQB = POutput,
		V23L = 187,
		V32L = 188,
		V23R = 189,
		V33R = 190,
		V50 = 191,
		RangeTimer = 192,
		RangeCounter = 193,
		GlobalDataBlock = 194,
		Default = 195,
		OpInput = 196,
		OpOutput = 197,
		OpNone = 198,
		FUNCTIONBLOCK = FB,
		MSTRING = 200,
		ADR_NCON = 201,
		MSTRING_C = 202,
		ADR_CON = 203,
		UNKNOWN = 204,
		LocalIn_ = 205,
		CharVarRange = 206,
		DateVarRange = 207,
		DrbRange = 208,
		InstRange_T = 209,
		InstRange_Z = 210,
		InstRange = 211,
		Range_Interface = 212,
		OperandNum = 213,
		OperandDi = 214,
		RNG_TMP = 215,
		RNG_ISMP = 216,
		BNONE = 217,
		RNG_I = 218,
		RNG_TSDB = 219,
		RNG_IDB = 220,
		DIX = 221,
		Temporary = 222,
		DBAny = 223,
		DIAny = 224,
		ConstantHex = 225,
		eL = 226,
		aL = 227,
		eP = 228,
		aP = 229,
		pQ_IE = 230,
		pQ_IA = 231,
		pQ_IEIA = 232,
		O = 233,
		POSTCON = 234,
		PRECON = 235,
		CONDITION_CODE = 236,
		DBBlock = Dbblock,
		CMARKER = 237,
		CINPUT = 238,
		COUTPUT = 239,
		Empty = 240,
		Static = 241,
		Retain = 242,
		DynObject = 243,
		TIMER_NON_RETENTIVE = 244,
		TIMER_RETENTIVE = 245,
		BLOCK = 246,
		CallParameter = 247,
		CallParameterIncludingTemp = 248,
		CallParameterIncludingTempAndConstants = 249,
		DBGLOBAL = 250,
		INST = 251,
		INST_ACCESS = 252,
		INSTDB = 253,
		ExternalInput = 254,
		ExternalOutput = 255,
		IpiNValues = 256,
		OpiNValues = 257,
		OtLocalDataFlat = 258,
		OtDataBlock = 259,
		OtInstDataFlat = 260,
		OtInstanceDataBlock = 261,
		// Ranges the safety editors' syntax check rules (055) name: the data range (an alias), the others values after the highest.
		DATA = Data,
		GARNOVIO = 262,
		PAA = 263,
		OOL = 264,
		PELEMENT_OPSTRUCT = 265,
		UNARCHIVED = 266,
		OtParam = 262,
		OtConstant = 263,
		LocDbd = 264,
		Instance = INSTANCE,
		Fb = FB,
		Fc = FC,
		LocOb = 265,
		Sfb = SFB,
		Sfc = SFC,
		SystemDataBlock = 266,
		Standard = 267,
		SystemMemory = 268,
		BlockData = 269,
		SystemDataBlockOrFBD = 270,
		TempOfFBDStepLoop = 271,
		GivenFBDStepLoopTemp = 272,
		MethodInstanceRange = 273,
		InstanceRange = 274,
		GlobalDBRange = 275,
		InstanceDBRange = 276,
		LocalStartAddressRange = 277,
		InputInstanceBlock = 278,
		InputInstanceArea = 279,
		SimaticFB = 280,
		SimaticSFB = 281,
		OpMb = 282,
		OpMb2to57 = 283,
		OpMbSEA = 284,
		OpMb2to63 = 285,
		SYSTEMFUNCTION = SFC,
		SYSTEMFUNCTIONBLOCK = SFB,
		BIT_MEMORY = Memory,
		FBLocal1 = 289,
		DBRegister2 = 290,
		LocalVarRange = 291,
		InstRange_A = 292,
		InstRange_X = 293,
		InstRange_AnyType = 294,
		Area = 295,
		TimerNumber = 296,
		CounterNumber = 297,
		ZTimer = 298,
		P_PERIPHERY = 299,
		MEMORY = Memory,
		INTERFACE = 300,
		TEMP = 301,
		VM = 302,
		BitField = 303,
		OperandAny = 304,
		OperandV = 305,
		OperandB = 306,
		Db = DB,
		Status = 307,
		UNDEF = None,
		CC = 308,
		LCLPTR = 309,
		GLOBPTR = 310,
		POE = 311,
		IOE = 312,
		DIW = 313,
		CodeBlock = 314,
		LOCPTR = 315,
		RP_SB = 316,
		ENO = 317,
		LocalStack = 318,
		Qutput = 319,
		A_Direct = 320,
		EC = 321,
		AC = 322,
		E_Direct = 323,
		NotSet = 324,
		PeripheryByte = 325,
		PeripheryWord = 326,
		PIQ = 327,
		BrickExtA = 328,
		BrickExtE = 329,
		KH = 330,
		AA = 331,
		// Names the LAD/FBD checks, debug information and AWL conversion give (aliases of the same members, or values after the highest).
		Undef = None,
		NotDefinied = None,
		Constant = Const,
		Peripheral = Peripherie,
		Temp = TEMP,
		Global = GLOBAL,
		Block = BLOCK,
		Absolute = 332,
		Accu1 = 333,
		Accu2 = 334,
		Bit16Pointer = 335,
		C = Counter,
		CDef = 337,
		Channel = 338,
		ComplexOperStat = 339,
		ConstInput = 340,
		ConstOutput = 341,
		DBArea = 342,
		DDef = 343,
		DIArea = 344,
		FlatOffsetConst = 345,
		FunctionCurrentContext = 346,
		IB = 347,
		IcVar = 348,
		InstanceDB = 349,
		IsBit = 350,
		LArea = 351,
		LabelDef = 352,
		LocalDB = 353,
		Msecs_Scan = 354,
		PArea = 355,
		PC = 356,
		PIPO = 357,
		P_Output = 358,
		PeriphR = 359,
		PeriphW = 360,
		QB = 361,
		ResLocal = 362,
		ResTemp = 363,
		Seconds = 364,
		StringPointer = 365,
		TC = 366,
		TDef = 367,
		TML = 368,
		T_BOOL = 369,
		T_BYTE = 370,
		T_CHAR = 371,
		T_DWORD = 372,
		T_TIME_OF_DAY = 373,
		T_WORD = 374,
		UseReference = 375,
		// Names the debug service gives the areas it watches and the calls it breaks at.
		Flags = Memory,
		BitMemoryOperand = Memory,
		DiState = Input,
		DOState = Output,
		DiAddress = PInput,
		DOAddress = POutput,
		Database = Data,
		TimerOperand = Timer,
		CounterOperand = Counter,
		CallSfc = SFC,
		CallSfb = SFB,
		InternalTTerminal = 376,
		HARD_SERVICE_MEMORY_AREA = 377,
		// The names Openness gives the peripheral areas.
		Periphery = Peripherie,
		PeripheryInput = PInput,
		PeripheryOutput = POutput,
		// The range of a bit number, which the S7-1500 trace does not split into bits (value after the highest).
		BitNumber = 378,
		// The names of the F-compiler's classic checks (050): the process image I/Q that F-I/O data are read and written
		// through, memory, data, constants (literals), timers, counters and the block call ranges; the table and the two
		// constant-mask ranges and project information have values after the highest.
		RANGE_PERIPHERY_I = Input,
		RANGE_PERIPHERY_O = Output,
		InputData = Input,
		OutputData = Output,
		RANGE_MEMORY = Memory,
		RANGE_DB = Data,
		RANGE_CONSTANT = Const,
		Literal = Const,
		RANGE_TIMER = Timer,
		RANGE_COUNTER = Counter,
		FunctionCall = FC,
		FunctionBlockCall = FB,
		RANGE_TAB = 379,
		RANGE_M_8000 = 380,
		RANGE_M_FFFF = 381,
		ProjectInformation = 382,
		// The names the safety program's module address logic (073) gives the process image ranges of an F-module (aliases).
		Nothing = None,
		EInputRange = Input,
		EOutputRange = Output,
		INPUT = Input,
		OUTPUT = Output,
		// The F-compiler's (050) names of the process image input/output (an F-module's PRID/PROD data, I/Q accesses)
		// and of the marker memory; the key-byte, the Q and read-back ranges of the load version part and the high
		// user data have values after the highest.
		Ipi = Input,
		InputRange = Input,
		Prid = Input,
		Process_image_output = Output,
		OutputRange = Output,
		Prod = Output,
		MarkerRange = Memory,
		F = Memory,
		KB = 383,
		QInputRange = 384,
		QOutputRange = 385,
		QRangeAReDW = 386,
		QRangeIReDW = 387,
		UserDataHigh = 388,
		// The ranges the safety program's debug services, module address logic, tags and load (073) name: the peripheral
		// input (its number, 55) and output, and the constants, as the members above; the others values of their own (from
		// 400, clear of the values above), as their switches tell them apart.
		In55 = PInput,
		InPQA = POutput,
		Constants = Const,
		InDBDB = 400,
		InDBDW = 401,
		InDBX = 402,
		InPQB = 403,
		InSetInMC = 404,
		UcInput = 405,
		UcOutput = 406,
		OffStartAddress = 407,
		OffEndAddress = 408,
		DB3 = 409,
		DB4 = 410,
		Area_InputBit = 411,
		Area_OutputBit = 412,
		CADBlock = 413,
		CAResource = 414,
		TempStorageForEN_ENO = 415,
		RegisterForFC = 416,
		RegisterForFB = 417,
		TimerDelay = 418,
		StartIn = 419,
		StartOut = 420,
		EInputQualifier = 421,
		EOutputAdditionalInformation = 422,
		// A range the safety signature's coded identification does not take (054 rejects it before the module lookup); a value after the highest.
		Unsupported = 423,
		// The S7-F input and output ranges 054's debug write access tells an F-channel access by (the controller's ids).
		S7FInputIn = 424,
		S7FOutputIn = 425,
	}
}

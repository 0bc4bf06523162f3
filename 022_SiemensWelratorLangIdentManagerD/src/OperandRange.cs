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
		A = 73,
		AR1 = 74,
		AR2 = 75,
		ARRAY_BIT = 76,
		Aam = 77,
		Coil = 78,
		CounterRange = 79,
		DB = 80,
		DI = 81,
		DataArea = 82,
		DbAccess = 83,
		E = 84,
		Eam = 85,
		Eamtz = 86,
		EamtzSByteArea = 87,
		GlobalMemory = 88,
		I = 89,
		IOPar = 90,
		InputGarnovio = 91,
		InstanceDataBlock = 92,
		InstanceFb = 93,
		IpAccess = 94,
		L = 95,
		LData = 96,
		LStackMemory = 97,
		M = 98,
		Marker = 99,
		MpAccess = 100,
		NONE = None,
		NoOperand = 101,
		NotAssigned = 102,
		OR_NONE = 103,
		OutputPab = 104,
		PID = 105,
		Q = 106,
		QpAccess = 107,
		STRUCTURE_BIT = 108,
		STRUCTURE_BYTE = 109,
		STRUCTURE_WORD = 110,
		T = 111,
		TPar = 112,
		Test = 113,
		TimerRange = 114,
		Undefinded = 115,
		Undefined = 116,
		Unknown = 117,
		Z = 118,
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
	}
}

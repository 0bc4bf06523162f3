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
		// Members the callers name that this copy lacked.
		A = 65,
		AR1 = 66,
		AR2 = 67,
		ARRAY_BIT = 68,
		Aam = 69,
		Coil = 70,
		CounterRange = 71,
		DB = 72,
		DI = 73,
		DataArea = 74,
		DataBlock = 75,
		DbAccess = 76,
		E = 77,
		Eam = 78,
		Eamtz = 79,
		EamtzSByteArea = 80,
		GlobalMemory = 81,
		I = 82,
		IOPar = 83,
		InputGarnovio = 84,
		InstanceDataBlock = 85,
		InstanceFb = 86,
		IpAccess = 87,
		L = 88,
		LData = 89,
		LStackMemory = 90,
		M = 91,
		Marker = 92,
		MpAccess = 93,
		NONE = None,
		NoOperand = 94,
		NotAssigned = 95,
		OR_NONE = 96,
		OutputPab = 97,
		PID = 98,
		Q = 99,
		QpAccess = 100,
		STRUCTURE_BIT = 101,
		STRUCTURE_BYTE = 102,
		STRUCTURE_WORD = 103,
		T = 104,
		TPar = 105,
		Test = 106,
		TimerRange = 107,
		Undefinded = 108,
		Undefined = 109,
		Unknown = 110,
		Z = 111,
		_ = 112,
		localOp = 113,
		peripheralInput = 114,
		peripheralOutput = 115,
		simMem = 116,
		simMemBit = 117,
	}
}

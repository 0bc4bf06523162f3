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
		// Members the PLC languages name that this copy lacked (values follow the last one).
		LocalStack = 65,
		Qutput = 66,
		A_Direct = 67,
		P = 68,
		EC = 69,
		AC = 70,
		E = 71,
		A = 72,
		M = 73,
		T = 74,
		Z = 75,
		I = 76,
		Q = 77,
		DB = 78,
		DI = 79,
		E_Direct = 80,
		NotSet = 81,
		Marker = 82,
		PeripheryByte = 83,
		PeripheryWord = 84,
		PII = 85,
		PIQ = 86,
		GlobalMemory = 87,
		BrickExtA = 88,
		BrickExtE = 89,
		KH = 90,
		AA = 91,
	}
}

using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
	/// <summary>
	/// Specify the width of an operand.
	/// </summary>
	[PublicUse]
	public enum OperandWidth
	{
		/// <summary>
		/// Unspecified.
		/// </summary>
		None = 0,

		/// <summary>
		/// Width is a bit.
		/// </summary>
		Bit,

		/// <summary>
		/// Width is a byte.
		/// </summary>
		Byte,

		/// <summary>
		/// Width is a word.
		/// </summary>
		Word,

		/// <summary>
		/// Width is a double word.
		/// </summary>
		DWord,

		/// <summary>
		/// Width is a whole block.
		/// </summary>
		Block,

		/// <summary>
		/// Width is a pointer.
		/// </summary>
		Pointer,

		/// <summary>
		/// Highest level width CPU can do.
		/// </summary>
		Any,

		/// <summary>
		/// Width is a quad word.
		/// </summary>
		LWord,
		// Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
		A = 9,
		B = 10,
		D = 11,
		DEFAULT = 12,
		I = 13,
		L = 14,
		P = 15,
		U = 16,
		W = 17,
		X = 18,
		undef = 19,
		// Names the block logic's STL statements, checks and code generation give.
		DW = DWord,
		WBit = Bit,
		WByte = Byte,
		WWord = Word,
		WDWord = DWord,
		WIDTH_BYTE = Byte,
		WIDTH_DWORD = DWord,
		WIDTH_WORD = Word,
		B_BIT = Bit,
		B_BYTE = Byte,
		B_WORD = Word,
		B_DWORD = DWord,
		Doubleword = DWord,
		FullDoubleWord = DWord,
		QWord = LWord,
		Undef = None,
		UNDEFINED = None,
		No_Width = None,
		DWORD = DWord,
		Width4 = 20,
		WORD = Word,
		WIDTH32 = 21,
		BYTE = Byte,
		W4 = 22,
		W3 = 23,
		Dword = DWord,
		Two = 24,
		Four = 25,
		WW = 26,
		WDW = 27,
		B_MULTIWORD = 28,
		blockWidth = 29,
		W2 = 30,
		FULL_WORD = 31,
		HALF_WORD = 32,
		Width2 = 33,
		DOUBLEWORD = Doubleword,
		WBIT = WBit,
		W32 = 34,
		ANY = Any,
		POINTER = Pointer,
		bitWidth = 35,
		BIT = Bit,
		DoubleWord = Doubleword,
		Three = 36,
		Classic4 = 37,
		QWORD = QWord,
		dummyWidth = 38,
		noDefine = 39,
		LONG = 40,
		Default = 41,
		LWORD = LWord,
		DWord32 = 42,
		TriByte = 43,
		INT = 44,
		Classic1 = 45,
		Classic2 = 46,
		Classic3 = 47,
		pQ8 = 48,
		Classic6 = 49,
		pQ7 = 50,
		AnyPointer = 51,
		W8 = 52,
		W64 = 53,
		W16 = 54,
		W24 = 55,
		Undefined = UNDEFINED,
		Offset = 56,
		Double = 57,
		DoubleInteger = 58,
		Integer = 59,
		Bool = 60,
		BIT48 = 61,
		BIT32 = 62,
		byteWidth = 63,
		wordWidth = 64,
		dwordWidth = 65,
		NONE = None,
		VOID = 66,
		oneBy16 = 67,
		twoBy16 = 68,
		fourBy16 = 69,
		eightBy16 = 70,
		// Names the code generation gives.
		WVoid = None,
		WDInt = LWord,
		x16 = Word,
		x32 = DWord,
		x24 = 71,
	}
}

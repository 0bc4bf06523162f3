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
		// Names the block logic's STL statements, checks and code generation give.
		W = Word,
		B = Byte,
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
		Width4 = 9,
		WORD = Word,
		WIDTH32 = 10,
		BYTE = Byte,
		W4 = 11,
		W3 = 12,
		Dword = DWord,
		Two = 13,
		Four = 14,
		WW = 15,
		WDW = 16,
		B_MULTIWORD = 17,
		blockWidth = 18,
		W2 = 19,
		FULL_WORD = 20,
		HALF_WORD = 21,
		Width2 = 22,
		DOUBLEWORD = Doubleword,
		WBIT = WBit,
		L = 23,
		W32 = 24,
		ANY = Any,
		POINTER = Pointer,
		bitWidth = 25,
		BIT = Bit,
		DoubleWord = Doubleword,
		Three = 26,
		Classic4 = 27,
		QWORD = QWord,
		dummyWidth = 28,
		noDefine = 29,
		LONG = 30,
		Default = 31,
		LWORD = LWord,
		DWord32 = 32,
		TriByte = 33,
		INT = 34,
		Classic1 = 35,
		Classic2 = 36,
		Classic3 = 37,
		pQ8 = 38,
		Classic6 = 39,
		pQ7 = 40,
		AnyPointer = 41,
		W8 = 42,
		W64 = 43,
		W16 = 44,
		W24 = 45,
		Undefined = UNDEFINED,
		Offset = 46,
		Double = 47,
		DoubleInteger = 48,
		Integer = 49,
		Bool = 50,
		BIT48 = 51,
		BIT32 = 52,
		byteWidth = 53,
		wordWidth = 54,
		dwordWidth = 55,
		NONE = None,
		VOID = 56,
		oneBy16 = 57,
		twoBy16 = 58,
		fourBy16 = 59,
		eightBy16 = 60,
		// Names the code generation gives.
		WVoid = None,
		WDInt = LWord,
		x16 = Word,
		x32 = DWord,
		x24 = 61
	}
}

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
		A = Any,
		B = Byte,
		D = DWord,
		DEFAULT = 12,
		I = Block,
		L = 14,
		P = Pointer,
		U = None,
		W = Word,
		X = Bit,
		undef = 19,
		Array = 20,
		BYTE = Byte,
		DWORD = DWord,
		Dw = 21,
		LWORD = LWord,
		Lb = 22,
		Ld = 23,
		Lw = 24,
		OperandWidth1 = 25,
		String = 26,
		StringChar = 27,
		Struct = 28,
		Undefined = 29,
		Unknown = 30,
		W8 = 31,
		WORD = Word,
		_ = 32,
		bit = Bit,
		none = None,
		ByteChar = 33,
		WordIntHex = 34,
		DoubleWordsIntTimeHexRealSPFP = 35,
		L8 = 36,
		Double = 37,
		Date8 = 38,
		Void = None,
		OPWIDTH_DOUBLEWORD = DWord,
		OPWIDTH_LONGWORD = LWord,
		OPWIDTH_WORD = Word,
		OPWIDTH_BYTE = Byte,
		Long = 39,
		BIT = Bit,
		BOOL = Bit,
		LBIT = 40,
		KB = 41,
		Dword = DWord,
		LongWord = LWord,
		Variable = 42,
		UNDEFINED = 43,
		ONE_BIT = 44,
		EIGHT_BIT = 45,
		NO_BIT = 46,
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
		No_Width = None,
		Width4 = 47,
		WIDTH32 = 48,
		W4 = 49,
		W3 = 50,
		Two = 51,
		Four = 52,
		WW = 53,
		WDW = 54,
		B_MULTIWORD = 55,
		blockWidth = Block,
		W2 = 57,
		FULL_WORD = 58,
		HALF_WORD = 59,
		Width2 = 60,
		DOUBLEWORD = Doubleword,
		WBIT = WBit,
		W32 = 61,
		ANY = Any,
		POINTER = Pointer,
		bitWidth = Bit,
		DoubleWord = Doubleword,
		Three = 63,
		Classic4 = 64,
		QWORD = QWord,
		dummyWidth = 65,
		noDefine = 66,
		LONG = 67,
		Default = 68,
		DWord32 = 69,
		TriByte = 70,
		INT = 71,
		Classic1 = 72,
		Classic2 = 73,
		Classic3 = 74,
		pQ8 = 75,
		Classic6 = 76,
		pQ7 = 77,
		AnyPointer = Any,
		W64 = 79,
		W16 = 80,
		W24 = 81,
		Offset = 82,
		DoubleInteger = 83,
		Integer = 84,
		Bool = 85,
		BIT48 = 86,
		BIT32 = 87,
		byteWidth = Byte,
		wordWidth = Word,
		dwordWidth = DWord,
		NONE = None,
		VOID = 91,
		oneBy16 = 92,
		twoBy16 = 93,
		fourBy16 = 94,
		eightBy16 = 95,
		WVoid = None,
		WDInt = LWord,
		x16 = Word,
		x32 = DWord,
		x24 = 96,
		Int = 97,
		Real = 98,
		Char = 99,
		Time = 100,
		Tword = 101,
		Qword = 102,
		BitWidth = 103,
		ByteWidth = 104,
		WordWidth = 105,
		DWordWidth = 106,
		NoWidth = 107,
		// Names the LAD/FBD generators and debug values give (aliases of the same members, or values after the highest).
		OneBit = Bit,
		TwoBytes = Word,
		QuadWord = LWord,
		DOUBLE_BYTE = 108,
		THREE_BYTE = 109,
		FOUR_BYTE = 110,
		EIGHT_BYTE = 111,
		One = 112,
		Eight = 113,
		Invalid = 114,
		// The widths in bits the debug value masks with.
		Width8 = Byte,
		Width16 = Word,
		Width32 = DWord,
		// As the S7-1500 trace (076) names them (aliases, or values after the highest).
		Width1 = Bit,
		Width64 = LWord,
		// As the safety program's online operands (073) name them: widths in bits (aliases).
		In8 = Byte,
		In32 = DWord,
		In64 = LWord,
		// The F-compiler's (050) name of the 32 bit width (a DINT operand).
		Dint = DWord,
	}
}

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
		LBIT = 40,
		KB = 41,
		Dword = DWord,
		LongWord = LWord,
		Variable = 42,
		UNDEFINED = 43,
		ONE_BIT = 44,
		EIGHT_BIT = 45,
		NO_BIT = 46,
	}
}

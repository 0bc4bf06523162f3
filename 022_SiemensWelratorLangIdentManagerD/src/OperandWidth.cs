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
		// Members the PLC languages name that this copy lacked: the other names of the widths above (the assignment list stores
		// the width codes 1 to 4 and compares them under these), the rest with values after the highest.
		ByteChar = 9,
		WordIntHex = 10,
		DoubleWordsIntTimeHexRealSPFP = 11,
		L8 = 12,
		L = 13,
		Double = 14,
		Date8 = 15,
		Void = None,
		OPWIDTH_DOUBLEWORD = DWord,
		OPWIDTH_LONGWORD = LWord,
		OPWIDTH_WORD = Word,
		OPWIDTH_BYTE = Byte,
		Long = 21,
		BIT = Bit,
		LBIT = 23,
		KB = 24,
		Unknown = 25,
		Dword = DWord,
		LongWord = LWord,
		Variable = 28,
		Undefined = 0,
		UNDEFINED = 29,
		ONE_BIT = 30,
		EIGHT_BIT = 31,
		NO_BIT = 32,
	}
}

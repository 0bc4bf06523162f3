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
		// Members the callers name that this copy lacked.
		Array = 9,
		B = 10,
		BYTE = Byte,
		D = 11,
		DWORD = DWord,
		Dw = 12,
		L = 13,
		LWORD = LWord,
		Lb = 14,
		Ld = 15,
		Lw = 16,
		OperandWidth1 = 17,
		String = 18,
		StringChar = 19,
		Struct = 20,
		Undefined = 21,
		Unknown = 22,
		W = 23,
		W8 = 24,
		WORD = Word,
		X = 25,
		_ = 26,
		bit = Bit,
		none = None,
	}
}

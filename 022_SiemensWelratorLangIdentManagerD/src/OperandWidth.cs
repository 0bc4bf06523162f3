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
		// Members the PLC languages name that this copy lacked (values follow the last one).
		Bool = 9,
		Int = 10,
		Real = 11,
		Char = 12,
		Time = 13,
		String = 14,
		Dword = 15,
		Tword = 16,
		Qword = 17,
		Undefined = 18,
		BitWidth = 19,
		ByteWidth = 20,
		WordWidth = 21,
		DWordWidth = 22,
		NoWidth = 23,
	}
}

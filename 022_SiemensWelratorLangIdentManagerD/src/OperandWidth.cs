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
		// Members the PLC languages name that this copy lacked (values follow the last one).
		Bool = 20,
		Int = 21,
		Real = 22,
		Char = 23,
		Time = 24,
		String = 25,
		Dword = 26,
		Tword = 27,
		Qword = 28,
		Undefined = 29,
		BitWidth = 30,
		ByteWidth = 31,
		WordWidth = 32,
		DWordWidth = 33,
		NoWidth = 34,
	}
}

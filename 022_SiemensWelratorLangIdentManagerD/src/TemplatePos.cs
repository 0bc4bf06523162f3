using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
	/// <summary>
	/// Position of a template parameter within an instruction.
	/// </summary>
	[PublicUse]
	public enum TemplatePos
	{
		/// <summary>
		/// Unspecified position.
		/// </summary>
		Undef = 0,

		/// <summary>
		/// Source operand.
		/// </summary>
		Source = 1,

		/// <summary>
		/// Destination operand.
		/// </summary>
		Dest = 2,

		/// <summary>
		/// Operation.
		/// </summary>
		Operation = 3,
		// Members the callers name that this copy lacked.
		dest = Dest,
		operation = Operation,
		source = Source,
		undef = Undef,
	}
}

using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
	/// <summary>
	/// Type of a template field.
	/// </summary>
	[PublicUse]
	public enum TemplateType
	{
		/// <summary>
		/// Undefined type.
		/// </summary>
		Undef = 0,

		/// <summary>
		/// Type field.
		/// </summary>
		Type = 1,

		/// <summary>
		/// Cardinality field.
		/// </summary>
		Cardinality = 2,

		/// <summary>
		/// Operation field.
		/// </summary>
		Operation = 3,
		// Members the callers name that this copy lacked.
		Operations = 4,
		String = 5,
		Types = 6,
		cardinality = Cardinality,
		operation = Operation,
		type = Type,
		undef = Undef,
	}
}

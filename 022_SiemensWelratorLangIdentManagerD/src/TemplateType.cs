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
		// Members the PLC languages name that this copy lacked (values follow the last one).
		template_type = 4,
	}
}

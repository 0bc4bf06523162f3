using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.FLGraphicEditor
{
	/// <summary>
	/// used in FLRowPin
	/// </summary>
	[PublicUse]
    public enum ConversionType
    {
		/// <summary>
		/// Conversion is not performed.
		/// </summary>
		None,

		/// <summary>
		/// Conversion is performed without any loss of precision.
		/// </summary>
        Implicit,

		/// <summary>
		/// Conversion is performed and causes error ENO = 0 (e.g. SW002) when occured.
		/// </summary>
		ImplicitErrorPossible,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		LossyImplicit = 3,
		Unknown = 4,
		// A plain assignment, as the safety editors' syntax check (055) names it (a value of its own).
		Assign = 5,
	}
}

using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.IdentToIdentData.Interface
{
	/// <summary>
	/// An operand reference whose ident is resolved through OperandRefId and IdentData.
	/// </summary>
	internal interface IIdentToIdentDataInReference
	{
		// Set in both directions by the corresponding parent.
		// That means UId in reference and UId in part should be the same
		int? UId { get; }

		// full ident not sufficient - UId in reference is not necessary the unique identifier for net element
		int? OperandRefId { get; set; }
		/// <summary>
		/// Ident data resolved for the operand; may stay unset when only the ref id is known.
		/// </summary>
		IIdentDataEOM IdentData { get; set; }
	}
}

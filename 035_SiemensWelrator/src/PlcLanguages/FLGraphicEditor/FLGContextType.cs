using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.FLGraphicEditor
{
	/// <summary>
	/// Represents a context type
	/// For an “Element Context” no IOperand2-Object for the calculation of the GlobalValidID
	/// Instead of <seealso cref="IPinContext"/>, use <seealso cref="PinContext"/>, because of the SLE adapter interfaces
	/// </summary>
	[PublicUse]
	public enum FLGContextType
	{
		/// <summary>
		/// Undefined context type.
		/// </summary>
		None,

		/// <summary>
		/// Element context; e.g. (MOVE EN ENO PIN PIN PIN).
		/// </summary>
		Element,

		/// <summary>
		/// Formal context; e.g. (MOVE EN ENO PIN PIN PIN).
		/// </summary>
		FormalName,

		/// <summary>
		/// Pin context; PIN-IN1 in a function block FB-Call, e.g. (MOVE EN ENO PIN PIN PIN)
		/// </summary>
		Pin,

		/// <summary>
		/// Operand context; IN in (MOVE EN ENO PIN PIN PIN).
		/// </summary>
		Operand,
	}
}

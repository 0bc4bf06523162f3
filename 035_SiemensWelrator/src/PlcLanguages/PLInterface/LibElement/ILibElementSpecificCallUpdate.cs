namespace Siemens.Welrator.PlcLanguages.PLInterface.LibElement
{
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
	using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

	/// <summary>
	/// Defines a specific call update for particular LibraryElement calls.
	/// </summary>
	/// <remarks>
	/// New interface for 6.9 UR1
	/// </remarks>
	[PublicUse]
	public interface ILibElementSpecificCallUpdate
	{
		/// <summary>
		/// Provides the new actual parameter values for the call update.
		/// <remarks>
		/// Note: The parameters names are still unreseved IDs.
		/// </remarks>
		/// </summary>
		/// <param name="oldCallIdent">The old instruction ident</param>
		/// <param name="affectedParameters">The updated parameter IDs</param>
		/// <param name="newActualValues">The new actual parameter operands</param>
		void ProvideNewActualValues(IInstruction oldCallIdent, out string[] affectedParameters, out string[] newActualValues);
	}
}

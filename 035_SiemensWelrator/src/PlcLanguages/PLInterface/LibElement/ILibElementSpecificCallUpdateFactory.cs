namespace Siemens.Welrator.PlcLanguages.PLInterface.LibElement
{
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
	using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

	/// <summary>
	/// Factory interface for ILibElementSpecialCallUpdate
	/// </summary>
	[PublicUse]
	public interface ILibElementSpecificCallUpdateFactory
	{
		/// <summary>
		/// Factory method for one LibraryElementSpecificCallUpdate instance.
		/// </summary>
		/// <param name="instructionIdent">The instruction ident for the LibraryElement call</param>
		/// <returns>ILibElementSpecificCallUpdate instance</returns>
		ILibElementSpecificCallUpdate CreateCallUpdate(IInstruction instructionIdent);
	}
}

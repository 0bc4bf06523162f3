namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
	using Siemens.Welrator.Lang.CodeGenClassic.DOLInternal;
	using Siemens.Welrator.PlcLanguages.BlockLogic;

	/// <summary>
	/// Handles DI items for graph editor.
	/// </summary>
	public interface IClassicDISupplier
	{
		/// <summary>
		/// Ads DI items for the given compile unit.
		/// </summary>
		/// <param name="compileUnit">Compile unit.</param>
		/// <param name="diItems">DI items.</param>
		void AddDIItemsForCompileUnit(ICompileUnit compileUnit, IStatementDIItem[] diItems);

		/// <summary>
		/// Gets DI items for the given compile unit.
		/// </summary>
		/// <param name="compileUnit">Compile unit.</param>
		/// <returns>DI items.</returns>
		IStatementDIItem[] GetDIItemsForCompileUnit(ICompileUnit compileUnit);
	}
}

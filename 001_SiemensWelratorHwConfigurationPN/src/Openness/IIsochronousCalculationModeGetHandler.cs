using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Openness
{
	/// <summary>
	///     Get handler handles the isochronous calculation mode - inaktiv (0 ms) and Cyclic Ti depends on SyncOffset available
	///     in the combobox
	/// </summary>
	public interface IIsochronousCalculationModeGetHandler
	{
		/// <summary>
		///     Gets the handler to read the value of the dropdown
		/// </summary>
		/// <param name="adapter">The PropertyAdaptreBase</param>
		/// <returns>The string value of the dropdown</returns>
		object GetHandlerTiToModeComboBox(PropertyAdapterBase adapter);
	}
}

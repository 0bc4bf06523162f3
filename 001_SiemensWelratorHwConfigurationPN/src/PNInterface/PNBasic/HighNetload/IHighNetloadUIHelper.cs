using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNBasic.HighNetload
{
	/// <summary>
	///     Implements Handlers, Setters and validations for the HighNetload related functionality in the UI
	/// </summary>
	internal interface IHighNetloadUIHelper
	{
		/// <summary>
		///     Returns selection of "PnIoKeepARAtError" CheckBox
		/// </summary>
		/// <param name="adapter">Adapter this handler is for</param>
		/// <returns>The selection</returns>
		object GetHandlerPnIoKeepARAtErrorCheckBox(PropertyAdapterBase adapter);

		/// <summary>
		///     Executes actions to select all "PnIoKeepARAtError" (Keep AR at error in I/O controller)
		///     when changed
		/// </summary>
		/// <param name="adapter">Adapter this setter is for</param>
		/// <param name="propertyValue">New value</param>
		void SetHandlerPnIoKeepARAtErrorCheckBox(PropertyAdapterBase adapter, object propertyValue);

		/// <summary>
		///     Returns whether the CheckBox should be or not enabled
		/// </summary>
		/// <param name="hasIoSystem">
		///     Determines, whether any IO sytem is configured
		/// </param>
		/// <returns>
		///     <c>True</c> if the CKeck Box should be enabled;
		///     <c>false<c /> otherwise.
		/// </returns>
		bool IsPnIoKeepARAtErrorCheckBoxEnabled(bool hasIoSystem);
	}
}

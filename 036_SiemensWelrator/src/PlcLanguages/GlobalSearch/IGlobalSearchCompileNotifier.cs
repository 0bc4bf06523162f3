namespace Siemens.Welrator.PlcLanguages.GlobalSearch
{
	using Siemens.Automation.CommonServices;
	using Siemens.Automation.ObjectFrame;

	/// <summary>
	/// Interface that will be called by a IECPL-subdialog to init the listener of Changed-events
	/// </summary>
	public interface IGlobalSearchCompileNotifier
	{
		/// <summary>
		/// Interface will be called by a IECPL-subdialog to init the listener.
		/// </summary>
		/// <param name="iecplCoreObject">The editor core object where the listener has to be set.</param>
		void PrepareObjectChangedHandlerForCompile(ICoreObject iecplCoreObject);
	}
}

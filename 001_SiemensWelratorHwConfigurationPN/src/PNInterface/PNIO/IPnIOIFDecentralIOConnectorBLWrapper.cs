using Siemens.Welrator.HwConfiguration.Basics.Basics;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
	/// <summary>
	///     Interface for IOConnector assigned to a dedicated interface / interface subslot
	/// Wrapps dedicated external parameter set/get on interface level
	/// </summary>
	internal interface IPnIOIFDecentralIOConnectorBLWrapper : IPnIOIFDecentralCycleTimesBLWrapper
	{
		/// <summary>
		///     Association with project representative (IOConnector)
		/// </summary>
		IConfigBase IOConnector { get; }

		/// <summary>
		///     The parent BL wrapper (interface or submodule, that is an interface and contains this module)
		/// </summary>
		IPnIOIFDecentralBLWrapper ParentBl { get; }

		/// <summary>
		///     Property indicating if the connector is connected to a controller
		/// </summary>
		bool IsConnected { get; }

		/// <summary>
		///     On IsConnected changed event
		/// </summary>
		event EventHandler OnIsConnectedChanged;

		/// <summary>
		///     The name of the connected i-device controller
		/// </summary>
		string ControllerName { get; }

		/// <summary>
		///     On ssociated i-device controller name changed event
		/// </summary>
		event EventHandler OnControllerNameChanged;

		/// <summary>
		///     Registers the IRT bl eventhandler.
		/// </summary>
		void RegisterIrtEventhandlers(ConfigObjectEventHandler eHOnReductionRatioChanged,
			ConfigObjectEventHandler eHOnWatchdogFactorChanged,
			ConfigObjectEventHandler eHOnPnUpdateTimeModeChanged,
			ConfigObjectEventHandler eHOnIrtSyncRoleChanged);

		/// <summary>
		///     Registers the event handlers.
		/// </summary>
		/// <param name="eHOnIoSystemAdded">
		///     The event handler IO system added.
		/// </param>
		/// <param name="eHOnIoSystemRemoved">
		///     The event handler IO system removed.
		/// </param>
		void RegisterEventHandlers(ConfigObjectEventHandler eHOnIoSystemAdded,
			ConfigObjectEventHandler eHOnIoSystemRemoved, Action<String, Object[]> createMessage);

		/// <summary>
		///     Unregisters the event handlers.
		/// </summary>
		/// <param name="eHOnIoSystemAdded">
		///     The event handler IO system added.
		/// </param>
		/// <param name="eHOnIoSystemRemoved">
		///     The event handler IO system removed.
		/// </param>
		void UnregisterEventHandlers(ConfigObjectEventHandler eHOnReductionRatioChanged,
			ConfigObjectEventHandler eHOnIoSystemAdded, ConfigObjectEventHandler eHOnIoSystemRemoved,
			ConfigObjectEventHandler eHOnIrtSyncRoleChanged);

		/// <summary>
		///     Updates the persistent slc variables. Usage: Simplifies Cytatos & SLCs Workaround to store these variables before a
		///     workflow update is started e.g. (Undo/Save of a frame etc.).
		/// </summary>
		void UpdatePersistentSlcVariables();
	}
}

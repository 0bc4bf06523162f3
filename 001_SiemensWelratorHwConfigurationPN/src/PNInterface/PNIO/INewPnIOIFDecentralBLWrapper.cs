using Siemens.Welrator.HwConfiguration.Basics.Basics;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
	/// <summary>
	///     Interface for checking of connector related rules
	/// </summary>
	internal interface INewPnIOIFDecentralBLWrapper : IPnIOIFDecentralBLWrapperBase
	{
		/// <summary>
		///     List of all connectors of current IO-Device (or its subslots and modules)
		/// </summary>
		IEnumerable<IPnIOIFDecentralIOConnectorBLWrapper> Connectors { get; }

		/// <summary>
		///     List of IO-Connectors assigned to current IO-Device
		/// </summary>
		IEnumerable<IPnIOIFDecentralIOConnectorBLWrapper> AssignedConnectors { get; }

		/// <summary>
		/// Registers the event handlers that are of relevance for the connectors.
		/// Note: Associated UI only knows connectors sometimes, e.g. knwos it is neither available, nor registered properties
		///	like Priority only if a connector has become selected/assigned as the DefaultConnector.
		/// </summary>
		/// <param name="eHOnPnIoDeviceFSUPriorityChanged">Event handler for changed Priority</param>
		/// <param name="eHOnMrpDomainChanged">Event handler for changed MRPDomainChanged</param>
		/// <param name="eHOnMrpRoleChanged">Event handler for changed MRPRole, can it is used in connectors also.</param>
		/// <param name="eHOnAlternativeRedundancyChanged">
		/// Event handler for changed AlternativeRedundancy, can it is used
		///	in connectors also.
		/// </param>
		/// <param name="eHOnSelectedRingPortChanged">Event handler for changed SelectedRingPort</param>
		void RegisterEventHandlers(ConfigObjectEventHandler eHOnPnIoDeviceFSUPriorityChanged,
			ConfigObjectEventHandler eHOnMrpDomainChanged,
			ConfigObjectEventHandler eHOnMrpRoleChanged,
			ConfigObjectEventHandler eHOnAlternativeRedundancyChanged,
			ConfigObjectEventHandler eHOnSelectedRingPortChanged);

		/// <summary>
		///     Unregisters the event handlers that are of relevance for the connectors.
		/// </summary>
		/// <param name="eHOnPnIoDeviceFSUPriorityChanged">Event handler for changed Priority</param>
		/// <param name="eHOnMrpDomainChanged">Event handler for changed MRPDomainChanged</param>
		/// <param name="eHOnMrpRoleChanged">Event handler for changed MRPRole, can it is used in connectors also. In particular can connectors have MRP roles.</param>
		/// <param name="eHOnAlternativeRedundancyChanged">Event handler for changed AlternativeRedundancy, can it is used in connectors also</param>
		/// <param name="eHOnSelectedRingPortChanged">Event handler for changed SelectedRingPort</param>
		void UnregisterEventHandlers(ConfigObjectEventHandler eHOnPnIoDeviceFSUPriorityChanged,
			ConfigObjectEventHandler eHOnMrpDomainChanged,
			ConfigObjectEventHandler eHOnMrpRoleChanged,
			ConfigObjectEventHandler eHOnAlternativeRedundancyChanged,
			ConfigObjectEventHandler eHOnSelectedRingPortChanged);

		/// <summary>
		///     Access the connector BL wrapper based on the ObjectId
		/// </summary>
		/// <param name="id">Object id of the connector</param>
		/// <returns>Connector BL wrapper for the connector</returns>
		IPnIOIFDecentralIOConnectorBLWrapper GetConnectorBL(
			Automation.ObjectFrame.ObjectId id);

		/// <summary>
		///     Event on the cytato and slc sequence executed
		/// </summary>
		event EventHandler<CytatoExecutedEventArgs> OnCytatoAndSlcSequenceExecuted;

		/// <summary>
		///     The default connector
		/// </summary>
		IPnIOIFDecentralIOConnectorBLWrapper DefaultConnector { get; }

		/// <summary>
		///     Event on that the default connector is changed
		/// </summary>
		event EventHandler OnDefaultConnectorChanged;

		/// <summary>
		///     Event on that the assigned connectors are changed
		/// </summary>
		event EventHandler OnAssignedConnectorsChanged;
	}
}

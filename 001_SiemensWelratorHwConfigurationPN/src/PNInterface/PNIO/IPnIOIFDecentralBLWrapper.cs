using Siemens.Welrator.HwConfiguration.Basics.Basics;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
	/// <summary>
	///     Interface for IO-Device assigned to a dedicated interface (Interface_Submodule)
	/// </summary>

	internal interface IPnIOIFDecentralBLWrapper : IPnIOIFDecentralBLWrapperBase, IPnIOIFDecentralCycleTimesBLWrapper
	{
		/// <summary>
		///     Association with project representative (IO-Device, IO-System or IO-Controller)
		/// </summary>
		IConfigBase IODevice { get; }

		/// <summary>
		///     Register the IRT bl
		/// </summary>
		void RegisterIrtEventhandlers(ConfigObjectEventHandler eHOnReductionRatioChanged,
			ConfigObjectEventHandler eHOnWatchdogFactorChanged,
			ConfigObjectEventHandler eHOnPnUpdateTimeModeChanged,
			ConfigObjectEventHandler eHOnIrtSyncRoleChanged,
			Action<bool> refreshGUIAfterCytatoAndSlcSequence);


		/// <summary>
		/// Registers the event handlers that are of relevance for the connectors.
		/// Note: Associated UI only knows connectors sometimes, e.g. knwos it is neither available, nor registered properties like Priority
		/// only if a connector has become selected/assigned as the DefaultConnector.
		/// </summary>
		/// <param name="eHOnPnIoDeviceFSUPriorityChanged">Event handler for changed Priority</param>
		/// <param name="eHOnMrpDomainChanged">Event handler for changed MRPDomainChanged</param>
		/// <param name="eHOnMrpRoleChanged">Event handler for changed MRPRole, can it is used in connectors also.</param>
		/// <param name="eHOnAlternativeRedundancyChanged">Event handler for changed AlternativeRedundancy, can it is used in connectors also.</param>
		/// <param name="eHOnSelectedRingPortChanged">Event handler for changed SelectedRingPort</param>
		void RegisterEventHandlers(ConfigObjectEventHandler eHOnPnIoDeviceFSUPriorityChanged,
			ConfigObjectEventHandler eHOnMrpDomainChanged,
			ConfigObjectEventHandler eHOnMrpRoleChanged,
			ConfigObjectEventHandler eHOnAlternativeRedundancyChanged,
			ConfigObjectEventHandler eHOnSelectedRingPortChanged,
			ConfigObjectEventHandler eHOnIoSystemAdded,
			ConfigObjectEventHandler eHOnIoSystemRemoved,
			Action<String, Object[]> createMessage,
			Action<bool> refreshGUIAfterCytatoAndSlcSequence);

		/// <summary>
		///     Unregisters the event handlers that are of relevance for the connectors.
		/// </summary>
		/// <param name="eHOnPnIoDeviceFSUPriorityChanged">Event handler for changed Priority</param>
		/// <param name="eHOnMrpDomainChanged">Event handler for changed MRPDomainChanged</param>
		/// <param name="eHOnMrpRoleChanged">Event handler for changed MRPRole, can it is used in connectors also.</param>
		/// <param name="eHOnAlternativeRedundancyChanged">
		///     Event handler for changed AlternativeRedundancy, can it is used in
		///     connectors also
		/// </param>
		/// <param name="eHOnSelectedRingPortChanged">Event handler for changed SelectedRingPort</param>
		void UnregisterEventHandlers(ConfigObjectEventHandler eHOnPnIoDeviceFSUPriorityChanged,
			ConfigObjectEventHandler eHOnMrpDomainChanged,
			ConfigObjectEventHandler eHOnMrpRoleChanged,
			ConfigObjectEventHandler eHOnAlternativeRedundancyChanged,
			ConfigObjectEventHandler eHOnSelectedRingPortChanged,
			ConfigObjectEventHandler eHOnReductionRatioChanged, ConfigObjectEventHandler eHOnIoSystemAdded,
			ConfigObjectEventHandler eHOnIoSystemRemoved,
			ConfigObjectEventHandler eHOnIrtSyncRoleChanged,
			Action<bool> refreshGUIAfterCytatoAndSlcSequence);
	}
}

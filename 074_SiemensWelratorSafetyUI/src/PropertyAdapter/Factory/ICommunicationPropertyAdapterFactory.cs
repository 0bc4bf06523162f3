using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.SafetyBasics;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.UI.PropertyAdapter.Factory
{
	/// <summary>
	/// Factory for communication adapters.
	/// </summary>
	internal interface ICommunicationPropertyAdapterFactory
	{
		/// <summary>
		/// Creates an adapter for a dropdown-list which contains eather the current or the not validated UDT, or null if no UDT is available.
		/// The formattable element type is a <see cref="IUdt"/> element.
		/// </summary>
		/// <param name="fCpu">The fail save target cpu.</param>
		/// <param name="communicationName">Current communication FormattableName.</param>
		/// <param name="communicationDirection">Current communication direction.</param>
		/// <param name="direction">The direction which has been explicitly selected, if there is no communcation to take it from.</param>
		CommunicationAdapterBase CreateDependencyAdapter(
			IFCpu fCpu,
			IPropertyAdapter communicationName,
			IPropertyAdapter communicationDirection,
			Direction direction);

		/// <summary>
		/// Creates a persistence adapter for the safety communication which stores the changes in to the <see cref="IFCommunication"/> Model.
		/// </summary>
		/// <typeparam name="T">The IPropertyAdapter Type of the source adapter.</typeparam>
		/// <param name="notificationService">The notification service to send the required notifications.</param>
		/// <param name="fCommunication">The f communication.</param>
		CommunicationAdapterBase CreateFailsafePlcCommmunicationPersistenceAdapter<T>(INotificationService notificationService,
			IFCommunication fCommunication) where T : class, IPropertyAdapter;

		/// <summary>
		/// Creates an UDT adapter for the given udt name.
		/// </summary>
		/// <param name="fCpu">The f CPU.</param>
		/// <param name="udtName">Name of the UDT.</param>
		/// <returns>The UDT adapter.</returns>
		IExistingUdt CreateExistingUdt(IFCpu fCpu, string udtName);

		/// <summary>
		/// Creates an UDT adapter with the specified UDT of the specified FCommunication.
		/// </summary>
		/// <param name="fCommunication">The f communication.</param>
		/// <returns>The UDT adapter which with the specified UDT.</returns>
		IExistingUdt CreateExistingUdt(IFCommunication fCommunication);

		/// <summary>
		/// Gets the available UDT's.
		/// </summary>
		/// <param name="fCpu">The f CPU.</param>
		/// <returns>List of available UDTs.</returns>
		IEnumerable<IExistingUdt> GetExistingUdts(IFCpu fCpu);
	}
}

/*
 * Exposes the communication's name. Input is checked by CommunicationNameValidator, which receives
 * both the communication model and this communication. An accepted change is sent as
 * "S7FP.Communication.ChangeName" with the "CommunicationName" argument.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.UI.PropertyAdapter.Validation;

namespace Siemens.Welrator.Safety.UI.PropertyAdapter
{
	/// <summary> Adapter that handles accessing and changing of the communication name property </summary>
	internal class CommunicationNameAdapter : CommunicationPersistenceAdapterBase<string>
	{
		#region constructors

		/// <summary>
		/// Passes no type converter, so the base TypeConverter stays null.
		/// </summary>
		public CommunicationNameAdapter(IFCommunicationModel fCommunicationModel, INotificationService notificationService, 
            ICommandProcessor cmdProcessor, IFCommunication fCommunication)
			: base("Name",
				   notificationService, cmdProcessor, fCommunication,
				   new CommunicationNameValidator(fCommunicationModel, fCommunication))
		{
		}
		#endregion

		#region implements BasePropertyAdapter

		/// <see cref="CommandIds.FailsafeUI.ChangeCommunicationName"/>
		protected override string ChangeCommandId { get { return "S7FP.Communication.ChangeName"; } }

		/// <summary>
		/// Key for the new name in the command's arguments.
		/// </summary>
		protected override string SpecificChangeCommandArgument { get { return "CommunicationName"; } }

		/// <summary>
		/// Read live from the communication on every get.
		/// </summary>
		protected override string AttributeValue => m_FCommunication.CommunicationName;
		#endregion
	}
}

using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.UI.PropertyAdapter.TypeConverters;
using Siemens.Welrator.Safety.UI.PropertyAdapter.Validation;

namespace Siemens.Welrator.Safety.UI.PropertyAdapter
{
    /// <summary>
    /// Adapter for the communication timeout property
    /// </summary>
	internal class CommunicationTimeoutAdapter : CommunicationPersistenceAdapterBase<int>
	{
        /// <exception cref="System.ArgumentNullException">
        ///     If either cmdProcessor or fCommunication is null.
        /// </exception>
		public CommunicationTimeoutAdapter(INotificationService notificationService, ICommandProcessor cmdProcessor, IFCommunication fCommunication) : 
		    base("Timeout", notificationService, cmdProcessor, fCommunication, new UShortValueValidator())
		{
		}

		#region implements BasePropertyAdapter
        /// <summary>
        /// Id of the command, needed for issuing a change
        /// </summary>
		protected override string ChangeCommandId { get { return "S7FP.Communication.ChangeTimeout"; } }

		protected override string SpecificChangeCommandArgument { get { return "CommunicationTimeout"; } }

		/// <summary>
		/// Gets a type converter for displaying a simple drop-down.
		/// </summary>
		public override TypeConverter TypeConverter
		{
			get
			{
				{
				    // Values typed by the user are checked by UShortValueValidator, so a timeout
				    // must fit the ushort range, 0 to 65535, even though it is stored as an int.
				    return new TimeOutTypeConverter();
				}
			}
		}

		/// <summary>
		/// Read fresh on each access from the communication.
		/// </summary>
		protected override int AttributeValue => m_FCommunication.Timeout;
		#endregion

	}
}

using System;
using System.ComponentModel;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.UI.PropertyAdapter.TypeConverters;
using Siemens.Welrator.Safety.UI.PropertyAdapter.Validation;

namespace Siemens.Welrator.Safety.UI.PropertyAdapter
{
    /// <summary>
    /// Adapter for the communication guid property
    /// </summary>
	internal class CommunicationGuidAdapter : CommunicationPersistenceAdapterBase<Guid>
	{
        /// <exception cref="System.ArgumentNullException">
        ///     If either cmdProcessor or fCommunication is null.
        /// </exception>
        public CommunicationGuidAdapter(INotificationService notificationService, ICommandProcessor cmdProcessor, IFCommunication fCommunication) :
            base("CommunicationGuid", notificationService, cmdProcessor, fCommunication, new GuidValueValidator())
		{
		}

		#region implements BasePropertyAdapter

        /// <summary>
        /// Id of the command, needed for issuing a change
        /// </summary>
		protected override string ChangeCommandId { get { return "S7FP.Communication.ChangeGuid"; } }

		/// <summary>
		/// The argument name used by the guid change command. It must match what that command
		/// reads.
		/// </summary>
		protected override string SpecificChangeCommandArgument { get { return "CommunicationGuid"; } }

		/// <summary>
		/// Gets a type converter for displaying a simple drop-down.
		/// </summary>
		public override TypeConverter TypeConverter
		{
			get
			{
				{
				    return new GuidTypeConverter();
				}
			}
		}

		/// <summary>
		/// Read fresh on each access, so a change made by a command shows up here without caching.
		/// </summary>
		protected override Guid AttributeValue => m_FCommunication.CommunicationGuid;
		#endregion
	}
}

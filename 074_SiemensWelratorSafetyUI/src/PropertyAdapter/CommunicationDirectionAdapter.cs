/*
 * Exposes the communication Direction to the property grid as a drop-down through
 * DirectionTypeConverter. A change is sent as the "S7FP.Communication.ChangeDirection" command,
 * with the new Direction under the "CommunicationDirection" argument. Because the property name is
 * "Direction", the base class only lets the change through when the communication has a UDT. When
 * user-defined pass values are set, the user must also confirm the change in a dialog built with
 * the feedback service. The current value is always read live from the communication.
 */
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.UI.Controls;
using Siemens.Welrator.Safety.UI.PropertyAdapter.TypeConverters;

namespace Siemens.Welrator.Safety.UI.PropertyAdapter
{
    /// <summary>
    /// Adapter for the communication direction property
    /// </summary>
	internal class CommunicationDirectionAdapter : CommunicationPersistenceAdapterBase<Direction>
	{
		/// <summary>
		/// Used only to build the confirmation dialog in WarningProvider.
		/// </summary>
		private readonly IFeedbackService m_FeedbackService;

		/// <exception cref="System.ArgumentNullException">
		///     If either notificationService, cmdProcessor, fCommunication or feedbackService is null.
		/// </exception>
		public CommunicationDirectionAdapter(INotificationService notificationService, ICommandProcessor cmdProcessor, IFCommunication fCommunication, IFeedbackService feedbackService = null) : base("Direction", notificationService, cmdProcessor, fCommunication, null)
		{
            if (feedbackService == null)
                throw new System.ArgumentNullException("feedbackService");

            // Stored after the base constructor, which has already subscribed to change
            // notifications for the communication.
            m_FeedbackService = feedbackService;
        }

		#region implements BasePropertyAdapter

        /// <summary>
        /// Id of the command, needed for issuing a change
        /// </summary>
		protected override string ChangeCommandId { get { return "S7FP.Communication.ChangeDirection"; } }

		/// <summary>
		/// Key under which the base class puts the new value into the command's argument list.
		/// </summary>
		protected override string SpecificChangeCommandArgument { get { return "CommunicationDirection"; } }

		/// <summary>
		/// Gets a type converter for displaying a simple drop-down.
		/// </summary>
		public override TypeConverter TypeConverter
		{
			get
			{
				{
					// A new converter is returned on every read.
					return new DirectionTypeConverter();
				}
			}
		}

		/// <summary>
		/// Read on every get. The base also compares it with a new value to decide whether a
		/// command is needed at all.
		/// </summary>
		protected override Direction AttributeValue => m_FCommunication.Direction;

		protected override IWarningProvider WarningProvider
		{
			get
			{ 
			    // A new provider is built on every access. The last argument is the cover
			    // instance's name, or an empty string when the communication has no cover
			    // instance.
			    return new ConfirmationDialogWarningProvider(m_FeedbackService, new MultiLanguageString("ChangeFCommunication", typeof(FailsafeCommunicationsLeaf)), "FeedbackFailsafeUI", "ChangeFCommunicationUdtOrDirection",
				    m_FCommunication.HasCommunicationCoverInstance ? m_FCommunication.Instance.Name : string.Empty);
			}
		}

		/// <summary>
		/// Pass values set by the user are the only case that triggers the confirmation prompt.
		/// </summary>
		protected override bool NeedsWarning => m_FCommunication.HasUserDefinedPassValuesSet;
		#endregion
	}
}

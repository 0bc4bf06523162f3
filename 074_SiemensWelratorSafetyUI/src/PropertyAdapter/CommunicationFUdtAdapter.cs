/*
 * Exposes which UDT a communication uses. The value is an IExistingUdt built by the adapter
 * factory, and only its UdtName is sent in the "S7FP.Communication.ChangeUdt" command. Besides the
 * base subscription on the communication, the adapter keeps a second subscription on the UDT
 * object itself, but only while the communication is valid and has a UDT. When the communication's
 * ModifiedTime attribute changes, the UDT subscription is dropped and rebuilt, so it follows the
 * UDT the communication now references. Both handlers raise a revalidate-only PropertyChanged, so
 * the grid rechecks the value without a new write. OnDispose releases both subscriptions.
 */
using System.ComponentModel;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.UI.Controls;
using Siemens.Welrator.Safety.UI.PropertyAdapter.Factory;
using Siemens.Welrator.Safety.UI.PropertyAdapter.TypeConverters;
using Siemens.Welrator.Safety.UI.PropertyAdapter.Validation;
using PropertyAdapterUpdateEventArgs = global::Siemens.Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs;
using PropertyChangedReason = global::Siemens.Automation.Basics.DataBinding.PropertyChangedReason;

namespace Siemens.Welrator.Safety.UI.PropertyAdapter
{
    /// <summary>
    /// Adapter for the automatic udt creation property
    /// </summary>
	internal class CommunicationFUdtAdapter : CommunicationPersistenceAdapterBase<IExistingUdt>
	{
		/// <summary>
		/// The attribute name that RevalidateUdtCase matches, both in communication changes and in
		/// UDT changes.
		/// </summary>
		const string FCommunicationFUdtChangedAttribut = "ModifiedTime";
		/// <summary>
		/// Valid only while m_RegisteredForFUdtChange is true.
		/// </summary>
		NotificationId m_ChangeFUdtId;
		/// <summary>
		/// Stays false when the communication was invalid or had no UDT at registration time. In
		/// that case there is nothing to unsubscribe.
		/// </summary>
		bool m_RegisteredForFUdtChange;
		private readonly IFeedbackService m_FeedbackService;

		/// <summary>
		/// Used both to build AttributeValue and to give the type converter its drop-down entries.
		/// </summary>
		private readonly ICommunicationPropertyAdapterFactory m_PropertyAdapterFactory;

		/// <exception cref="System.ArgumentNullException">
		///     If either cmdProcessor, fCommunication, propertyValidator, feedbackService or propertyAdapterFactory is null.
		/// </exception>
	    public CommunicationFUdtAdapter(INotificationService notificationService, ICommandProcessor cmdProcessor, 
			IFCommunication fCommunication, IFeedbackService feedbackService, 
			ICommunicationPropertyAdapterFactory propertyAdapterFactory)
            : base("Udt", notificationService, cmdProcessor, fCommunication, new FUdtValueValidator(fCommunication))
	    {
            if(feedbackService == null)
                throw new System.ArgumentNullException("feedbackService");

            if (propertyAdapterFactory == null)
                throw new System.ArgumentNullException("propertyAdapterFactory");
       
            m_FeedbackService = feedbackService;

            m_PropertyAdapterFactory = propertyAdapterFactory;
            // Runs after the base constructor has subscribed to the communication, so both
            // subscriptions exist once construction ends.
            RegisterForFUdtChanging();
        }

		protected override void OnDispose()
		{
			// The base call releases the communication subscription. The UDT subscription is
			// released below, only when one was made.
			base.OnDispose();
			if (m_RegisteredForFUdtChange)
				m_NotificationService.UnsubscribeNotification(m_ChangeFUdtId);
		}

		/// <summary>
		/// Replaces the base handler completely. This adapter reacts to ModifiedTime, not to an
		/// attribute named like the property ("Udt").
		/// </summary>
		protected override void FCommunicationChanged(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
		{
			if (null == changes)
			{
				throw new System.ArgumentNullException("changes");
			}
			foreach (ObjectId objectId in changes.GetChangedObjects(m_ChangeFCommunicationId))
			{
				bool hasChangesToFUdtChangedAttr =
					changes.GetObjectChanges(objectId).GetChangedAttributes().Any(RevalidateUdtCase);
				// Objects whose changes do not include ModifiedTime are skipped.
				if (!hasChangesToFUdtChangedAttr) continue;
				// unregister from FUdts if this is a Communication of type UDT.

				if (m_RegisteredForFUdtChange)
				{
					// Drops the old UDT subscription first, so that m_ChangeFUdtId never holds two
					// live subscriptions.
					m_NotificationService.UnsubscribeNotification(m_ChangeFUdtId);
					m_RegisteredForFUdtChange = false;
				}

				// Can leave the flag false if the communication is now invalid or has no UDT.
				RegisterForFUdtChanging();
				OnPropertyChanged(new PropertyAdapterUpdateEventArgs
				{
					PropertyChangedReason = PropertyChangedReason.All,
					RevalidateOnly = true,
				});
				// Stops after the first matching object, so each notification causes at most one
				// refresh.
				return;
			}
		}
		#region BasePropertyAdapter implementation
        /// <summary>
        /// Id of the command, needed for issuing a change
        /// </summary>
		protected override string ChangeCommandId { get { return "S7FP.Communication.ChangeUdt"; } }

		protected override string SpecificChangeCommandArgument { get { return "CommunicationUdtName"; } }

		/// <summary>
		/// Use string for command
		/// </summary>
		protected override object DecorateCommandValue(IExistingUdt value)
		{
			if (null == value)
			{
				throw new System.ArgumentNullException("value");
			}

			// The command carries the UDT name as a string, not the IExistingUdt wrapper.
			return value.UdtName;
		}

		/// <summary>
		/// A new object is created by the factory on every read.
		/// </summary>
		protected override IExistingUdt AttributeValue => m_PropertyAdapterFactory.CreateExistingUdt(m_FCommunication);

		/// <summary>
		/// Gets a type converter for displaying a simple drop-down.
		/// </summary>
		public override TypeConverter TypeConverter
		{
			get
			{
				{
					// Gets the CPU and the factory so the converter can build its list of UDT
					// choices.
					return new FUdtTypeConverter(m_FCommunication.FCpu, m_PropertyAdapterFactory);
				}
			}
		}

        protected override bool NeedsWarning => m_FCommunication.HasUserDefinedPassValuesSet;

		protected override IWarningProvider WarningProvider
        {
            get
            {
                // Same prompt as the Direction adapter. The instance name is empty when the
                // communication has no cover instance.
                return new ConfirmationDialogWarningProvider(m_FeedbackService, new MultiLanguageString("ChangeFCommunication", typeof(FailsafeCommunicationsLeaf)), "FeedbackFailsafeUI", "ChangeFCommunicationUdtOrDirection",
	                m_FCommunication.HasCommunicationCoverInstance
		                ? m_FCommunication.Instance.Name
		                : string.Empty);
            }
        }
		#endregion

		void RegisterForFUdtChanging()
		{
			// Subscribes only while the communication is valid and has a UDT. Otherwise the flag
			// keeps its current value.
			if (m_FCommunication.IsValid && m_FCommunication.HasUdt)
			{
				// Listens for persistent changes to the UDT's core object after they are applied.
				m_ChangeFUdtId = m_NotificationService.SubscribeNotification(NotificationType.PostChange,
					ModelChangeTypes.PersistentObjectChange, m_FCommunication.Udt.ExtractEncapsulatedCoreObject(), FUdtChanged);
				m_RegisteredForFUdtChange = true;
			}
		}

		void FUdtChanged(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
		{
			foreach (ObjectId objectId in changes.GetChangedObjects(m_ChangeFUdtId))
			{
				if (changes.GetObjectChanges(objectId).GetChangedAttributes().Any(RevalidateUdtCase))												
				{
					// Skips the refresh when the communication is invalid, for example after it
					// was deleted.
					if (m_FCommunication.IsValid)
					{
					  OnPropertyChanged(new PropertyAdapterUpdateEventArgs { PropertyChangedReason = PropertyChangedReason.All, RevalidateOnly = true });
				      // One revalidation per notification is enough, so the loop ends here.
				      break;
					}
					// m_FCommunication invalid when deleted
				}
			}
		}

		bool RevalidateUdtCase(IAttributeChange attribute)
		{
			// Requires attribute metadata and an exact, case-sensitive name match with
			// "ModifiedTime".
			return attribute.AttributeInfo != null
				   && attribute.AttributeName.Equals(FCommunicationFUdtChangedAttribut);
		}
	}
}

/*
 * Generic base for adapters whose value T is a persisted attribute of an IFCommunication. Reads go
 * straight to AttributeValue. A write through PropertyValue first checks that the value differs,
 * then that the UDT state and the user allow the change. It then builds a command with the FCpu,
 * the Communication and one specific argument, and runs it through the command processor. The
 * constructor subscribes to post-change notifications on the communication, and OnDispose removes
 * them. Any changed attribute whose name equals PropertyName raises a revalidate-only
 * PropertyChanged. The adapter also acts as its own IPropertyValidateValue and hands validation on
 * to an optional validator.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.UI.PropertyAdapter.Validation;

namespace Siemens.Welrator.Safety.UI.PropertyAdapter
{
    /// <summary>
    /// Base class for property adapters dealing with persisted communication (plus ohne plus) attributes
    /// </summary>
	internal abstract class CommunicationPersistenceAdapterBase<T> : CommunicationAdapterBase, IPropertyValidateValue
	{
	    /// <summary>
	    /// Id of the command created by ExecuteChangeCommand.
	    /// </summary>
	    protected abstract string ChangeCommandId { get; }
		protected abstract string SpecificChangeCommandArgument { get; }
		protected abstract T AttributeValue { get; }
		/// <summary>
		/// Set in the constructor. Derived handlers use it to filter IModelChanges down to this
		/// subscription.
		/// </summary>
		protected NotificationId m_ChangeFCommunicationId;
		protected readonly INotificationService m_NotificationService;
		protected readonly IFCommunication m_FCommunication;
		protected readonly ICommandProcessor m_CommandProcessor;
		/// <summary>
		/// May be null. ValidateValue then accepts every input.
		/// </summary>
		private readonly IPropertyValidateValue m_PropertyValidator;

		/// <exception cref="System.ArgumentNullException">
		///     If either notificationService, cmdProcessor or fCommunication is null.
		/// </exception>
		protected CommunicationPersistenceAdapterBase(string propertyName, INotificationService notificationService, ICommandProcessor cmdProcessor,
			IFCommunication fCommunication, IPropertyValidateValue propertyValidator)
			: base (typeof (T),propertyName, fCommunication?.FCpu)
        {
			// The base constructor has already run with fCommunication?.FCpu. A null
			// fCommunication therefore fails there as "fCpu" before this check is reached.
			if (null == notificationService)
				throw new ArgumentNullException("notificationService");

			if (null == cmdProcessor)
				throw new ArgumentNullException("cmdProcessor");

			if (null == fCommunication)
				throw new ArgumentNullException("fCommunication");

			m_CommandProcessor = cmdProcessor;
			m_FCommunication = fCommunication;
			m_NotificationService = notificationService;
			m_PropertyValidator = propertyValidator;

			RegisterForFCommunicationChanging();
		}

		#region IPropertyAdapter Members
		public override object PropertyValue
		{
			get
			{
				return AttributeValue;
			}

			set
			{
				// The cast throws InvalidCastException for a value that is not a T.
				// Short-circuiting means an unchanged value never triggers the UDT check or the
				// confirmation prompt.
				if( IsValueChanged((T)value) && IsValueChangeAllowed())
				{
				    ExecuteChangeCommand((T) value);
				}
				// Raised whether or not a command ran, so the view re-reads AttributeValue. After
				// a refused or cancelled change, that shows the stored value again.
				OnPropertyChanged( new PropertyAdapterUpdateEventArgs { PropertyChangedReason = PropertyChangedReason.All, RevalidateOnly = true} );
			}
		}
		#endregion

		/// <summary>
		/// Lets the grid find this adapter both as the property adapter and as its validator.
		/// </summary>
		public override object GetService(Type serviceType)
		{
			if (serviceType == typeof(IPropertyAdapter) || serviceType == typeof(IPropertyValidateValue))
				return this;
			return null;			
		}

		protected override void OnDispose()
		{
			// Releases only the communication subscription. Derived classes release their own.
			m_NotificationService.UnsubscribeNotification(m_ChangeFCommunicationId);
		}

		private void ExecuteChangeCommand(T currentValue)
		{
			// For the Timeout adapter, this builds "S7FP.Communication.ChangeTimeout" with the
			// arguments FCpu, Communication and CommunicationTimeout=value.
			var changeCmdObj = m_CommandProcessor.CreateCommand(ChangeCommandId);
			changeCmdObj.Arguments.Add("FCpu", m_FCommunication.FCpu);
			changeCmdObj.Arguments.Add("Communication", m_FCommunication);
			// DecorateCommandValue lets subclasses send another form of the value, such as the UDT
			// name.
			changeCmdObj.Arguments.Add(SpecificChangeCommandArgument, DecorateCommandValue(currentValue));
			m_CommandProcessor.Execute(changeCmdObj);
		}

		private void RegisterForFCommunicationChanging()
		{
			m_ChangeFCommunicationId = m_NotificationService.SubscribeNotification(NotificationType.PostChange,
				ModelChangeTypes.PersistentObjectChange, m_FCommunication.ExtractEncapsulatedCoreObject(), FCommunicationChanged);
		}

		/// <summary>
		/// Allows to get updates when the m_FCommunication changes
		/// <paramref name="type"/>
		/// <paramref name="changeTypes"/>
		/// <paramref name="changes"/>
		/// </summary>
		protected virtual void FCommunicationChanged(NotificationType type, ModelChangeTypes changeTypes, IModelChanges changes)
		{
			// Flattens the attributes of all objects changed under this subscription, and raises
			// at most one event per notification.
			if (changes.GetChangedObjects(m_ChangeFCommunicationId)
				.Select(objectId => changes.GetObjectChanges(objectId))
				.SelectMany(changedProperties => changedProperties.GetChangedAttributes())
				.Any(attr => IsRelevantAttributeChange(attr)))
			{
				OnPropertyChanged(new PropertyAdapterUpdateEventArgs { PropertyChangedReason = PropertyChangedReason.All, RevalidateOnly = true });
			}
		}

	    private bool IsRelevantAttributeChange(IAttributeChange attribute)
	    {
            // Matches by property name, so the "Name" adapter reacts to the "Name" attribute, for
            // example.
            return attribute.AttributeInfo != null
                    && attribute.AttributeName.Equals(PropertyName);
		}

        private bool UdtStateAllowsChange()
	    {
		    // Only the "Direction" property is tied to the UDT state. Every other property passes
		    // this check.
		    if (PropertyName.Equals("Direction"))
		    {
			    return m_FCommunication.HasUdt;
		    }
		    return true;
	    }

	    private bool UserAllowsChange()
	    {
	        // Without a provider, or when no warning is needed, the change goes through without a
	        // prompt.
	        if (WarningProvider == null)
                return true;

            // If we don't need an message..
	        if ( !NeedsWarning )
	        {
	            return true;

	        }
	        // Send the confirmation message
            // Return false if the user canceled
            return WarningProvider.Confirmed;
	    }

        #region Protected members
        /// <summary>
        /// Subclasses override this so the prompt only appears under their own condition.
        /// </summary>
        protected virtual bool NeedsWarning => false;

        protected virtual bool IsValueChangeAllowed()
		{
			// The UDT check runs first, so the user is not asked to confirm a change that would be
			// refused anyway.
			return UdtStateAllowsChange() && UserAllowsChange();
		}

		private bool IsValueChanged(T newValue)
		{
			// Compared with Equals against the live attribute value.
			return !(newValue.Equals(AttributeValue));
		}
	    #endregion

        #region IPropertyValidateValue Members
        public virtual bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
		{
			// Falls back to true when no validator was given.
			return m_PropertyValidator?.ValidateValue(inputValue, typeContext, cultureInfo, errorInfo) ?? true;
		}
		#endregion

		
	    /// <summary>
	    /// By default, the value passes into the command unchanged.
	    /// </summary>
	    protected virtual object DecorateCommandValue(T value)
	    {
	        return value;
	    }

        /// <summary>
        /// Null by default, which turns off user confirmation.
        /// </summary>
        protected virtual IWarningProvider WarningProvider
        {
            get { return null; }
        }
    }
}

/*
 * Property adapter that lets a grid or property view edit a certificate selection through an
 * object picker. The selected value is shared with the picker state's LastSelection in both
 * directions: assigning a context copies it in, and every value change writes it back. While at
 * least one PropertyChanged listener is attached, the adapter subscribes to the selected object's
 * change and delete events. It refires change notifications and clears the value when the object
 * is deleted. GetService answers picker, completion and tooltip requests itself and forwards all
 * other requests to the additional services provider.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Events;
using Siemens.Automation.ComponentContracts;
using Siemens.Automation.FrameApplication.ObjectPicker;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.DomainServices.OnlineTreeService;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateObjectPicker
{
    [PublicUse]  
    public sealed class CertificateObjectPickerAdapter : IPropertyAdapter, IServiceProvider
    {
        #region Constants
        const bool s_Enabled = true;        // always enabled

        const bool s_Browsable = true;      // always visible
        #endregion

        #region Private Variables
        private readonly string m_PropertyName;
        private readonly TypeConverter m_TypeConverter;
        private readonly IServiceProvider m_AdditionalServicesProvider;
        /// <summary>
        /// Instance flag behind ReadOnly. It starts false and only the setter changes it.
        /// </summary>
        private bool s_ReadOnly;

        private object m_PropertyValue;
        private IObjectPickerContext m_ObjectPickerContext;
        private EventMulticaster m_PropertyChanged;
        private IAutoCompletionSolutionProvider m_IntellisenseSolutionProvider;

        /// <summary>
        /// Optional adapter whose tooltip provider takes precedence in GetService. It must also
        /// implement IServiceProvider, because it is cast to that type without a check.
        /// </summary>
        private IPropertyAdapter m_DependentPropertyAdapter;
        /// <summary>
        /// Chooses which of two help topics the fallback server certificate tooltip uses.
        /// </summary>
        private bool m_SyslogEnabled;

        #endregion

        #region Properties
        public IServiceProvider AdditionalServicesProvider
        {
            get { return m_AdditionalServicesProvider; }
        }

        public IObjectPickerContext ObjectPickerContext
        {
            get { return m_ObjectPickerContext; }
            set
            {
                m_ObjectPickerContext = value;

                // A null context or null state leaves the current value unchanged. Otherwise the
                // picker's last selection replaces the value without firing PropertyChanged and
                // without moving event subscriptions.
                if (m_ObjectPickerContext != null && m_ObjectPickerContext.ObjectPickerState != null) {
                    m_PropertyValue = m_ObjectPickerContext.ObjectPickerState.LastSelection;
                }
            }
        }

        public IAutoCompletionSolutionProvider IntellisenseSolutionProvider
        {
            get { return m_IntellisenseSolutionProvider; }
            set { m_IntellisenseSolutionProvider = value; }
        }
        #endregion

        #region Constructor
        public CertificateObjectPickerAdapter(string propertyName, IObjectPickerContext objectPickerContext, IServiceProvider additionalServicesProvider, 
                                             IPropertyAdapter dependentPropertyAdapter = null, bool syslogEnabled = false)
        {
            // Whitespace-only names are rejected as well as null or empty ones.
            if (string.IsNullOrWhiteSpace(propertyName)) {
                throw new ArgumentNullException("propertyName", "PropertyName is either null or empty");
            }

            if(objectPickerContext == null) {
                throw new ArgumentNullException("objectPickerContext");
            }

            m_PropertyName = propertyName;

            // The converter always reads the property named "OpcCertificateApplicant" from the
            // selection, independent of propertyName.
            m_TypeConverter = new CertificateObjectPickerTypeConverter("OpcCertificateApplicant");
            // Assigning through the property setter takes the initial value from the picker
            // state's last selection, if there is one.
            ObjectPickerContext = objectPickerContext;
            m_AdditionalServicesProvider = additionalServicesProvider;
            m_DependentPropertyAdapter = dependentPropertyAdapter;
            m_SyslogEnabled = syslogEnabled;
        }
        #endregion

        #region IPropertyAdapter Implementation
        public object PropertyValue
        {
            get
            {
                return m_PropertyValue;
            }
            set
            {
                SetValueWithoutCommand(value);
            }
        }

        public void SetValueWithoutCommand(object value)
        {
            // This is a reference comparison on object. Assigning the same instance again does
            // nothing and raises no event, while an equal but distinct object counts as a change.
            if (m_PropertyValue == value) {
                return;
            }

            // Unsubscribing from the old value before replacing it stops a discarded object from
            // still raising events into this adapter.
            StopCoreObjectEventsObservation(m_PropertyValue);
            m_PropertyValue = value;

            if (ObjectPickerContext != null && ObjectPickerContext.ObjectPickerState != null) {
                // A value that is not IBrowsable is kept in the adapter but written to the picker
                // state as null.
                ObjectPickerContext.ObjectPickerState.LastSelection = value as IBrowsable;
            }

            FirePropertyChanged();

            // This subscribes only if listeners exist; with none attached, the new value is left
            // unobserved.
            StartCoreObjectEventsObservation(m_PropertyValue);
        }

        public string PropertyName
        {
            get { return m_PropertyName; }
        }

        public Type PropertyType
        {
            get { return typeof(IBrowsable); }
        }

        public object TypeEditor
        {
            get
            {
                // A new editor instance is returned on every read, and none is returned once the
                // context has been set to null.
                return ObjectPickerContext != null ? new ObjectPickerUITypeEditor() : null;
            }
        }

        public TypeConverter TypeConverter
        {
            get { return m_TypeConverter; }
        }

        public object PropertyOwner
        {
            get { return null; }
        }

        public bool Browsable
        {
            get { return s_Browsable; }
        }

        public bool ReadOnly
        {
            get { return s_ReadOnly; }
            set { s_ReadOnly = value; }
        }

        public bool Enable
        {
            get { return s_Enabled; }
        }

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add {
                if (m_PropertyChanged == null) {
                    m_PropertyChanged = new EventMulticaster("PropertyChanged");
                }
                m_PropertyChanged.AddListener(value);
                // StartCoreObjectEventsObservation removes existing handlers first, so adding
                // several listeners still subscribes to the value only once.
                StartCoreObjectEventsObservation(m_PropertyValue);
            }
            remove {
                if (m_PropertyChanged == null) {
                    return;
                }
                m_PropertyChanged.RemoveListener(value);
                // The adapter detaches from the value once the last listener has been removed.
                if (m_PropertyChanged.Count == 0) {
                    StopCoreObjectEventsObservation(m_PropertyValue);
                }
            }
        }
        #endregion

        #region IServiceProvider Implementation
        public object GetService(Type serviceType)
        {
            // The checks run in order, so requests for the picker context and the completion
            // provider are answered here and never reach the additional provider.
            if (serviceType == typeof(IObjectPickerContext)) {
                return ObjectPickerContext;
            }

            if (serviceType == typeof(IAutoCompletionSolutionProvider)) {
                return IntellisenseSolutionProvider;
            }

            // With a dependent adapter, tooltip requests are answered here and never forwarded.
            // Without one, they fall through to the additional provider.
            if (serviceType == typeof(IToolTipServiceProvider) && m_DependentPropertyAdapter != null) {
                var dependenttooltipprovider = ((IServiceProvider)m_DependentPropertyAdapter).GetService(typeof(IToolTipServiceProvider)) as IToolTipServiceProvider;

                // The dependent provider is used only if it also carries cascaded multi-language
                // info. Otherwise a server-certificate tooltip is built, with the help topic
                // chosen by m_SyslogEnabled.
                if(dependenttooltipprovider != null && dependenttooltipprovider.MultiLanguageCascadedInfo != null) {
                    return dependenttooltipprovider;
                }
                else {
                    string helpTopic = m_SyslogEnabled ? "1116644" : "1116520";

                    return new ServerCertificateTooltipSupport("Text_ServerCertificateLabel", helpTopic);
                }
            }

            // Any other service type is delegated, or gets null when no additional provider was
            // given.
            if (AdditionalServicesProvider != null) {
                return AdditionalServicesProvider.GetService(serviceType);
            }

            return null;

        }

        #endregion

        #region Private Methods
        private void FirePropertyChanged()
        {
            if (m_PropertyChanged != null) {
                m_PropertyChanged.Invoke(this, new PropertyAdapterUpdateEventArgs());
            }
        }

        private void StartCoreObjectEventsObservation(object value)
        {
            var corevalue = value as ICoreObjectEvents;
            if (corevalue == null) {
                return;
            }
            // Removing the handlers first makes repeated calls idempotent, leaving at most one
            // handler per event from this adapter on the object.
            StopCoreObjectEventsObservation(value);
            // Without listeners nothing is subscribed, so the selected object holds no handler
            // pointing back at an unobserved adapter.
            if (m_PropertyChanged == null || m_PropertyChanged.Count == 0) {
                return;
            }
            corevalue.ObjectChangedEvent += ObjectChangedListener;
            corevalue.ObjectDeletedEvent += ObjectDeletedListener;
        }

        private void StopCoreObjectEventsObservation(object value)
        {
            var corevalue = value as ICoreObjectEvents;
            if (corevalue == null) {
                return;
            }
            corevalue.ObjectChangedEvent -= ObjectChangedListener;
            corevalue.ObjectDeletedEvent -= ObjectDeletedListener;
        }

        private void ObjectDeletedListener(object sender, CoreObjectEventArgs e)
        {
            // Going through the property setter unsubscribes from the deleted object, clears the
            // picker's last selection and fires PropertyChanged.
            PropertyValue = null;
        }

        private void ObjectChangedListener(object sender, ObjectChangedEventArgs e)
        {
            // A change to the selected object's own data is reported as a property change, even
            // though the value reference stays the same.
            FirePropertyChanged();
        }
        #endregion
    }
}

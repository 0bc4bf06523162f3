using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices.OnlineTreeService;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.CommonInterface;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Notification;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.PropertyContainer
{
    /// <summary>
    /// Implementation  of <see cref="IHwcnCommonCommandPropertyAdapter"/> for Channel overview.
    /// </summary>
    internal class ChannelsOverviewPropertyAdapter : HwcnCommonCommandPropertyAdapterBase, IServiceProvider
    {
        /// <summary>
        /// Hardware config object
        /// </summary>
        private readonly ICoreObject m_CoreObject;
        /// <summary>
        /// MDD Property adapters
        /// </summary>
        private readonly IPropertyAdapter m_MddPropertyAdapter;
        /// <summary>
        /// Style provider store the style to the particular property
        /// </summary>
        private readonly IChannelOverviewCommonCommandStyleProvider m_ChannelOverviewCommonCommandStyleProvider;
        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="owner">Property container</param>
        /// <param name="propertyName">Adapter name from MDD object</param>
        /// <param name="hardwareObject">Hardware CO</param>
        /// <param name="mddPropertyAdapter">Property adapter from MDD object</param>
        /// <param name="styleProvider">commonCommandStyle provider</param>
        public ChannelsOverviewPropertyAdapter(IHwcnCommonCommandPropertyContainer owner, string propertyName, ICoreObject hardwareObject, IPropertyAdapter mddPropertyAdapter,IChannelOverviewCommonCommandStyleProvider styleProvider)
            : base(owner, propertyName, hardwareObject)
        {
            PropertyName = propertyName;
            m_CoreObject = hardwareObject;
            m_MddPropertyAdapter = mddPropertyAdapter;
            m_ChannelOverviewCommonCommandStyleProvider = styleProvider;
            // Must run last because it reads m_MddPropertyAdapter and the style provider set just
            // above.
            SetPropertyAdapterDetails();
        }
        /// <summary>
        /// PropertyChanged event handler.
        /// </summary>
        private void MddPropertyAdapter_PropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            //Take over the value of the MDD property adapter when the model changes.
            if (PropertyValue == null || (PropertyValue.Equals(m_MddPropertyAdapter.PropertyValue) == false))
            {
                SetValue(m_MddPropertyAdapter.PropertyValue);
            }
            // The UI is only refreshed on dynamic-behaviour changes, while the value is synced on
            // every event.
            if (e.PropertyChangedReason == PropertyChangedReason.DynamicBehaviour)
            {
                //Notyfy the UI so that it refreshes itself.
                NotifyPropertyChange();
            }
        }
        /// <summary>
        /// Property is active
        /// True Enabled 
        /// False Disabled
        /// </summary>
        public override bool Enable
        {
            get { return m_MddPropertyAdapter.Enable; }
        }
        /// <summary>
        /// Property is read only or write
        /// </summary>
        public override bool ReadOnly
        {
            get { return m_MddPropertyAdapter.ReadOnly; }
        }
        /// <summary>
        /// Property is browsable or not
        /// </summary>
        public override bool Browsable
        {
            get { return m_MddPropertyAdapter.Browsable; }
        }
        /// <summary>
        /// Property CLR type
        /// </summary>
        public override Type PropertyType
        {
            get { return m_MddPropertyAdapter.PropertyType; }
        }
        /// <summary>
        /// Type converter
        /// MDD Object has the converter in property adapter
        /// </summary>
        public override System.ComponentModel.TypeConverter TypeConverter
        {
            get { return m_MddPropertyAdapter.TypeConverter; }
        }
        /// <summary>
        /// Rendering control
        /// </summary>
        public override object TypeEditor
        {
            get { return m_MddPropertyAdapter.TypeEditor; }
        }
        /// <summary>
        /// Called to set value to the property and notify the underlying 
        /// MDD object
        /// </summary>
        /// <param name="value">property value</param>
        protected override void SetValue(object value)
        {
            base.SetValue(value);
            // The equality guard stops the round trip between this adapter and the MDD adapter's
            // PropertyChanged handler from writing the same value again.
            if (m_MddPropertyAdapter.PropertyValue == null || !(m_MddPropertyAdapter.PropertyValue.Equals(value)))
            {
                m_MddPropertyAdapter.PropertyValue = value;
            }
        }
        /// <summary>
        /// Supports to add all specific property adapter to the common command
        /// </summary>
        /// <returns>instance of property adapter update event args specify various properties</returns>
        public override PropertyAdapterUpdateEventArgs GetPropertyAdapterUpdateEventArgs()
        {
            return new PropertyAdapterUpdateEventArgs(true, false);
        }
        /// <summary>
        /// Implements the IServiceProvider interface enable SWA to communicate with MDD objects.
        /// </summary>
        /// <param name="serviceType"></param>
        /// <returns></returns>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == null)
            {
                throw new ArgumentNullException("serviceType");
            }

            //set up the service chain
            object service = serviceType.IsInstanceOfType(this) ? this : null;

            if (service == null)
            {
                // Assumes the MDD adapter implements IServiceProvider; otherwise the cast throws
                // InvalidCastException.
                service = ((IServiceProvider)m_MddPropertyAdapter).GetService(serviceType);
            }

            if (service == null)
            {
                service = serviceType.IsInstanceOfType(PropertyOwner) ? PropertyOwner : null;
            }

            if (serviceType == typeof(IHwcnCommonCommandLabelSupport))
            {
                return new HwcnCommonCommandLabelSupport(m_MddPropertyAdapter);
            }

            if (serviceType == typeof(IHwcnCommonCommandStyleSupport))
            {
                return new HwcnCommonCommandStyleSupport(m_ChannelOverviewCommonCommandStyleProvider.GetStyle(PropertyName));
            }

            if (serviceType == typeof(IToolTipServiceProvider))
            {
                return new HwcnCommonCommandTooltipSupport(m_MddPropertyAdapter);
            }
            return service;
        }
        /// <summary>
        /// Method to set the SWA property adaper specific propertys.
        /// </summary>
        private void SetPropertyAdapterDetails()
        {
            // Sets PropertyValue directly at construction, which may not trigger the SetValue
            // write-back.
            PropertyValue = m_MddPropertyAdapter.PropertyValue;
            AddLabelAndTooltipByXddPropertyAdapter(m_MddPropertyAdapter);
            AddStyle(m_ChannelOverviewCommonCommandStyleProvider.GetStyle(PropertyName));
            // Subscription to MDD changes happens only while dynamic behaviour is active, and the
            // matching callback removes it again.
            AddActivateDynamicBehaviourCallback(ActivateDynamicBehaviourCallback);
            AddDeactivateDynamicBehaviourCallback(DeactivateDynamicBehaviourCallback);
        }
        /// <summary>
        /// Deactivate the dynamic notifications from MDD object
        /// </summary>
        /// <param name="adapter">Common command adapter from SWA</param>
        /// <param name="hardwareObject">Hardware CO</param>
        private void DeactivateDynamicBehaviourCallback(IHwcnCommonCommandPropertyAdapter adapter, ICoreObject hardwareObject)
        {
            m_MddPropertyAdapter.PropertyChanged -= MddPropertyAdapter_PropertyChanged;
        }
        /// <summary>
        /// Activate the dynamic notifications from MDD object
        /// </summary>
        /// <param name="adapter">Common command adapter from SWA</param>
        /// <param name="hardwareObject">Hardware CO</param>
        private void ActivateDynamicBehaviourCallback(IHwcnCommonCommandPropertyAdapter adapter, ICoreObject hardwareObject)
        {
            m_MddPropertyAdapter.PropertyChanged += MddPropertyAdapter_PropertyChanged;
        }
    }
}

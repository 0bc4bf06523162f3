/*
 * Exposes the priority of the template's alarm class as a hidden, read-only int property. The
 * value is read live from Template.AlarmClass and is 0 when there is no class. The type converter
 * is borrowed from the alarm class's own Priority adapter, found through the class's
 * IPropertyContainer, and cached once found, with Int32Converter as the fallback. PriorityChanged
 * is subscribed only while PropertyChanged has handlers: the first add captures the current class
 * and subscribes, and the last remove detaches from that same captured object.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.DataBinding.MultipleTargeting;
using Siemens.Welrator.AlarmServices.DataBinding.TypeConverters;
using Siemens.Welrator.AlarmServices.Interfaces.AlarmClasses;
using Siemens.Welrator.AlarmServices.ObjectFrame;
using Siemens.Welrator.Rse.Interfaces.Logic;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "From old PropertyHandling. Will be changed when msg and service types are ready.")]
    internal sealed class AlarmEventsAlarmClassPriorityPropertyAdapter : Automation.Basics.DataBinding.IPropertyAdapter, IServiceProvider
    {
        /// <summary>
        /// Returned as PropertyName.
        /// </summary>
        private const string Name = "AlarmClassPriority";
        /// <summary>
        /// The template whose alarm class is followed; it is also reported as the property owner.
        /// </summary>
        private readonly IAlarmDataTemplate Template;
        
        // Keeping reference to AlarmClass as it could get replaced and we unregister events from the wrong object.
        private IAlarmClass EventAlarmClass { get; set; }

        // storage for the properties of the underlying alarm class type converter.
        private TypeConverter AlarmClassPriorityTypeConverter { get; set; }

        /// <summary>
        /// The template is stored as given, and the members that read Template.AlarmClass do not
        /// check the template itself for null.
        /// </summary>
        internal AlarmEventsAlarmClassPriorityPropertyAdapter(IAlarmDataTemplate alTemplate)
        {
            Template = alTemplate;
        }

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            [SuppressMessage("Siemens.Automation.Basics.Guidelines", "GL0531:LockAndEventGuidelineCheck", Justification = "From old PropertyHandling. Will be changed when msg and service types are ready.")]
            add
            {
                // Only the first handler triggers the alarm class subscription, so adding more
                // handlers never subscribes twice.
                if (m_PropertyChanged == null)
                {
                    // Captured now so that the later detach targets this exact instance, even if
                    // the template's class is replaced in the meantime.
                    EventAlarmClass = Template.AlarmClass;
                    RegisterAlarmClassEvents();
                }
                m_PropertyChanged += value;
            }
            [SuppressMessage("Siemens.Automation.Basics.Guidelines", "GL0531:LockAndEventGuidelineCheck", Justification = "From old PropertyHandling. Will be changed when msg and service types are ready.")]
            remove
            {
                m_PropertyChanged -= value;
                // When the last handler is removed, the alarm class subscription is dropped and
                // the captured class is released. Removing a handler that was never added also
                // reaches this point, but then EventAlarmClass is already null and nothing is
                // detached.
                if (m_PropertyChanged == null)
                {
                    UnregisterAlarmClassEvents();
                    EventAlarmClass = null;
                }
            }
        }

        /// <summary>
        /// Backing delegate for PropertyChanged; null means there are no listeners and no alarm
        /// class subscription.
        /// </summary>
        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;

        [SuppressMessage("Siemens.Automation.Basics.Guidelines", "GL0051:UserVisiblePropertiesMustHaveDescription", Justification = "From old PropertyHandling. Will be changed when msg and service types are ready.")]
        [SuppressMessage("Siemens.Automation.Basics.Guidelines", "GL0052:UserVisiblePropertiesMustHaveDefaultValue", Justification = "From old PropertyHandling. Will be changed when msg and service types are ready.")]
        public TypeConverter TypeConverter
        {
            get
            {
                // Computed on each access by GetTypeConverter.
                return GetTypeConverter();
            }
        }

        public bool Browsable
        {
            get
            {
                // Hidden from property browsing.
                return false;
            }
        }

        public bool Enable
        {
            get
            {
                return true;
            }
        }

        public string PropertyName
        {
            get
            {
                return Name;
            }
        }

        public object PropertyOwner
        {
            get
            {
                return Template;
            }
        }

        public Type PropertyType
        {
            get
            {
                return typeof (int);
            }
        }

        public object PropertyValue
        {
            [return:SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.CLSCompliant(false)]", Justification = "From old PropertyHandling. Will be changed when msg and service types are ready.")]
            get
            {
                // Defaults to 0 when the template has no alarm class.
                int retVal = 0;
                if (Template.AlarmClass != null)
                {
                    // Read live rather than cached, so the value always follows the template's
                    // current class.
                    retVal = Template.AlarmClass.Priority;
                }
                
                return retVal;
            }
            set
            {
                // The property is read-only, so setting it always throws.
                throw (new NotSupportedException());
            }
        }

        public bool ReadOnly
        {
            get { return true; }
        }

        public object TypeEditor
        {
            get { return null; }
        }

        public void SetValueWithoutCommand(object value)
        {
            // Like the setter, this adapter cannot be written through this path.
            throw new NotSupportedException();

        }

        public object GetService(Type serviceType)
        {
            // The adapter provides no services and returns null for every requested type.
            return null;
        }

        #region "Additional Methods"
        
        private TypeConverter GetTypeConverter()
        {
            // Prefers the converter the alarm class itself uses for Priority, so both adapters
            // display the value the same way.
            TypeConverter retConverter = GetTypeConverterFromAlarmClass();

            // This covers three cases: no class, no container entry, or no converter on that
            // entry. In each, a plain Int32Converter is created anew on every call.
            if (retConverter == null)
            {
                retConverter = new Int32Converter();
            }

            return retConverter;
        }

        private TypeConverter GetTypeConverterFromAlarmClass()
        {
            // Only non-null results are cached. A null result is retried on the next access, for
            // example after an alarm class has been assigned. Once cached, the converter is kept
            // even if the template's class is later replaced.
            if (AlarmClassPriorityTypeConverter == null)
            {
                AlarmClassPriorityTypeConverter = GetTypeConverterFromAlarmClassPropertyAdapter();
            }
            return AlarmClassPriorityTypeConverter;
        }

        private TypeConverter GetTypeConverterFromAlarmClassPropertyAdapter()
        {
            TypeConverter alarmClassPriorityTypeConverterFromAlarmClass = null;
            IAlarmClass alarmClass = Template.AlarmClass;
            if (alarmClass != null)
            {
                alarmClassPriorityTypeConverterFromAlarmClass = GetTypeConverterFromAlarmClassPropertyAdapter(alarmClass);
            }
            return alarmClassPriorityTypeConverterFromAlarmClass;
        }

        private static TypeConverter GetTypeConverterFromAlarmClassPropertyAdapter(IAlarmClass alarmClass)
        {
            IPropertyAdapter alarmClassPriorityPropertyAdapter;
            TypeConverter alarmclassPrioritTypeConverter = null;
            // Precondition: the alarm class implements IServiceProvider and returns a property
            // container, since the cast and indexer have no guard. The adapter is looked up under
            // the fully qualified key of the Priority member.
            alarmClassPriorityPropertyAdapter = ((IPropertyContainer)((IServiceProvider)alarmClass).GetService(typeof(IPropertyContainer)))["Siemens.Welrator.AlarmServices.ObjectFrame.IAlarmClassData.Priority"];
            if (alarmClassPriorityPropertyAdapter != null)
            {
                alarmclassPrioritTypeConverter = alarmClassPriorityPropertyAdapter.TypeConverter;
            }
            return alarmclassPrioritTypeConverter;
        }

        [SuppressMessage("Siemens.Automation.Basics.Guidelines", "GL0531:LockAndEventGuidelineCheck", Justification = "False positive?")]
        private void FireChangedEvent()
        {
            // Copying the delegate first means that a handler removed on another thread between
            // the check and the call cannot cause a null invocation.
            EventHandler<PropertyAdapterUpdateEventArgs> handler = m_PropertyChanged;
            if (handler != null)
            {
                PropertyAdapterUpdateEventArgs args = new PropertyAdapterUpdateEventArgs(PropertyChangedReason.AlarmMemberChanged, false, false);
                handler(this, args);
            }
        }


        [SuppressMessage("Siemens.Automation.Basics.Guidelines", "GL0531:LockAndEventGuidelineCheck", Justification = "From old PropertyHandling. Will be changed when msg and service types are ready.")]
        private void UnregisterAlarmClassEvents()
        {
            // Detaches from the captured class rather than from Template.AlarmClass, which may
            // have changed since subscribing.
            if (EventAlarmClass != null)
            {
                EventAlarmClass.PriorityChanged -= OnAlarmClassPriorityChanged;
            }
        }
        
        [SuppressMessage("Siemens.Automation.Basics.Guidelines", "GL0531:LockAndEventGuidelineCheck", Justification = "From old PropertyHandling. Will be changed when msg and service types are ready.")]
        private void RegisterAlarmClassEvents()
        {
            // A template with no alarm class gets no subscription. It stays without one until all
            // handlers are removed and a new one is added.
            if (EventAlarmClass != null)
            {
                EventAlarmClass.PriorityChanged += OnAlarmClassPriorityChanged;
            }
        }
        
        [SuppressMessage("Siemens.Automation.Basics.Guidelines", "GL0531:LockAndEventGuidelineCheck", Justification = "From old PropertyHandling. Will be changed when msg and service types are ready.")]
        private void OnAlarmClassPriorityChanged(object sender, AlarmServices.EventArgs.AlarmEventArgs e)
        {
            // Each priority change on the captured class becomes a PropertyChanged notification
            // with reason AlarmMemberChanged.
            FireChangedEvent();
        }

        #endregion
    }
}

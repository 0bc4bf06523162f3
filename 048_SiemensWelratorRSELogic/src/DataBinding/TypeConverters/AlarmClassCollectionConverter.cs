/*
 * Shows an alarm-class global id, held as an int, as the matching alarm-class name in a property
 * grid, and offers the list of classes as an exclusive drop-down. The constructor looks up the
 * alarm service once and keeps the PLC object. On each call, ConvertTo asks that service for every
 * alarm class of that PLC and matches on GlobalId. ConvertFrom and IsValid accept only int values,
 * so the stored value stays the id and only its display is a name.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.AlarmServices.Interfaces.AlarmClasses;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;

namespace Siemens.Welrator.Rse.Logic.DataBinding.TypeConverters
{
    public abstract class AlarmClassCollectionConverter : TypeConverter
    {
        private ICoreObject m_PlcCoreObject;
        private IRseAlarmService m_RseAlarmService;

        protected ICoreObject PlcCoreObject
        {
            get { return m_PlcCoreObject; }
        }

        protected IRseAlarmService theRseAlarmService
        {
            get { return m_RseAlarmService; }
        }

        protected AlarmClassCollectionConverter(ICoreObject plcCoreObject, IServiceProvider serviceProvider)
        {
            if (plcCoreObject == null)
                throw new ArgumentNullException("plcCoreObject");
            if (serviceProvider == null)
                throw new ArgumentNullException("serviceProvider");

            m_PlcCoreObject = plcCoreObject;

            // The service is fetched once here and reused by every later ConvertTo call.
            m_RseAlarmService = (IRseAlarmService) serviceProvider.GetService(typeof (IRseAlarmService));
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Determine whether conversion is possible.
                   // Conversion is possible to a string.
            if (destinationType == typeof (string))
                return true;

            // Conversion is not possible to type; must return false.
            return false;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Determine whether conversion is possible.
            // Conversion from an int is possible.
            if (sourceType == typeof (int))
                return true;

            // Conversion is not possible from type; must return false.
            return false;
        }

        public override object ConvertTo(ITypeDescriptorContext context,
                                                CultureInfo culture, object value, Type destinationType)
        {
            // This stays empty when value is null, when the service returns no list, or when no
            // class has the id. An unknown id is therefore displayed as an empty string.
            object alarmClassName = string.Empty;

            // Conversion is not possible to the value.
            if (value == null)
                return alarmClassName;

            // The cast throws for a value that is not an int, and destinationType is never
            // checked, so the result is always the name or an empty string.
            int globalId = (int) value;
            IAlarmClass[] alarmClasses = m_RseAlarmService.GetAllAlarmClasses(m_PlcCoreObject);
            if (alarmClasses != null)
            {
                // The loop does not stop at a match, so if two classes share a GlobalId the last
                // one's name is returned. Example: id 3 with classes (1, "A") and (3, "B") yields
                // "B".
                foreach (IAlarmClass alarmClass in alarmClasses)
                {
                    if (globalId == alarmClass.GlobalId)
                        alarmClassName = alarmClass.Name;
                }
            }

            return (alarmClassName);
        }

        public override object ConvertFrom(ITypeDescriptorContext context,
                                                  CultureInfo culture, object value)
        {
            // The int passes through unchanged, and any other value type makes the cast throw.
            return (int) value;
        }

        public override bool IsValid(ITypeDescriptorContext context, object value)
        {
            // A null value throws here, while CanConvertFrom simply answers false for types other
            // than int.
            if (value == null)
                throw new ArgumentNullException("value");

            Type type = value.GetType();
            if (type == typeof (int))
                return true;

            return false;
        }

        // Add support for complete list
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        // Ensure that only items from this list are accepted
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}

/*
 * Binds the template's Priority, which is stored as an int but declared as a string property and
 * displayed through PriorityTypeConverter from the alarm services library. Validation always
 * passes, so any range the priority must stay within is left to the converter and the template.
 * Reads and writes go straight to AlarmTemplateStore and, unlike the acknowledgement and alarm
 * class adapters, do not depend on Report.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.AlarmServices.DataBinding.TypeConverters;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Logic.Services;
using __Res = Siemens.Welrator.Rse.Logic.__res.General;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
    /// <summary>
    /// This is an adapter that is used for MessageType
    /// </summary>
    public class AlarmPriorityAdapter : MessageTypePropertyAdapterBase
    {
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "From old PropertyHandling. Will be changed when msg and service types are ready..")]
        internal AlarmPriorityAdapter(Interfaces.Logic.IAlarmDataTemplate alarmTemplate, IRseSettingsProxy settingsProxy, IPropertyContainer container, IServiceProvider serviceProvider)
            : base(alarmTemplate, settingsProxy, container, serviceProvider)
        { }

        public override string PropertyName
        {
            get { return "Priority"; }
        }

        public override void SetValueWithoutCommand(object value)
        {
            // The incoming value must be a boxed int; a string or any other type makes the cast
            // throw.
            AlarmTemplateStore.Priority = (int)value;
        }

        protected override object InternPropertyValue()
        {
            return AlarmTemplateStore.Priority;
        }

        public override bool ValidateValue(object inputValue, IErrorInfo errorInfo)
        {
            // Every input is accepted at this point, whatever its value.
            return true;
        }

        public override Type PropertyType
        {
            // Declared as string while the stored value is an int, so conversion between the two
            // is left to the type converter.
            get { return typeof(string); }
        }

        public override TypeConverter TypeConverter
        {
            get
            {
                // A new converter instance is built on each access.
                TypeConverter priorityTypeConverter = new PriorityTypeConverter();
                return priorityTypeConverter;
            }
        }

        protected override MultiLanguageString GetUndoDescription()
        {
            return new MultiLanguageString("UndoDesciption_Priority", Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase), __Res.ResourceManager.BaseName);
        }
    }
}

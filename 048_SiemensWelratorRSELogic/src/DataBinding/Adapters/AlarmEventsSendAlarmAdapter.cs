/*
 * Binds the template's Report flag as the boolean SendAlarm property, displayed through
 * RSEBooleanConverter. It has no Enable override, so whether it can be edited comes from the base
 * class. The acknowledgement and alarm class adapters both consult Report: turning it off disables
 * them and changes what they read.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Logic.DataBinding.TypeConverters;
using Siemens.Welrator.Rse.Logic.Services;
using System;
using System.ComponentModel;
using System.IO;
using __Res = Siemens.Welrator.Rse.Logic.__res.General;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
    /// <summary>
    /// This is an adapter that is used for MessageType
    /// </summary>
    public class AlarmEventsSendAlarmAdapter : MessageTypePropertyAdapterBase
    {
        internal AlarmEventsSendAlarmAdapter(IAlarmDataTemplate alarmTemplate, IRseSettingsProxy settingsProxy, IPropertyContainer container, IServiceProvider serviceProvider)
            : base(alarmTemplate, settingsProxy, container, serviceProvider)
        { }

        public override string PropertyName
        {
            get { return "SendAlarm"; }
        }

        public override Type PropertyType
        {
            get { return typeof(bool); }
        }

        public override void SetValueWithoutCommand(object value)
        {
            // The value must be a boxed bool. Writing it changes what the other alarm adapters
            // report; for example, false makes Acknowledgement read as false.
            AlarmTemplateStore.Report = (bool)value;
        }

        protected override object InternPropertyValue()
        {
            // Read straight from the template, with no fallback.
            return AlarmTemplateStore.Report;
        }

        public override TypeConverter TypeConverter
        {
            get
            {
                // A new converter instance is built on each access.
                TypeConverter psTypeConverter = new RSEBooleanConverter();
                return psTypeConverter;
            }
        }

        protected override MultiLanguageString GetUndoDescription()
        {
            return new MultiLanguageString("UndoDesciption_SendAlarm", Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase), __Res.ResourceManager.BaseName);
        }
    }
}

/*
 * Binds the template's Acknowledgement flag as a boolean property for alarm events, displayed
 * through RSEBooleanConverter. Both editing and reading depend on Report. When the template does
 * not report, the adapter is disabled and reads as false, whatever Acknowledgement holds, although
 * SetValueWithoutCommand still writes the stored flag. The base class
 * MessageTypePropertyAdapterBase drives reads through InternPropertyValue and undo text through
 * GetUndoDescription. Derived versions add only construction and event wiring.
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
    public abstract class AlarmEventsAcknowledgementAdapter : MessageTypePropertyAdapterBase
    {
        internal AlarmEventsAcknowledgementAdapter(IAlarmDataTemplate alarmTemplate, IRseSettingsProxy settingsProxy, IPropertyContainer container, IServiceProvider serviceProvider)
            : base(alarmTemplate, settingsProxy, container, serviceProvider)
        { }

        public override bool Enable
        {
            get
            {
                // Report takes priority here: when reporting is off, neither the base enable state
                // nor the setting is consulted.
                if (!AlarmTemplateStore.Report)
                {
                    return false;
                }

                // The property is editable only when the base allows it and the SendHMIMessages
                // setting is on.
                return base.Enable && SettingsProxy.SendHMIMessages;
            }
        }

        public override string PropertyName
        {
            get { return "Acknowledgement"; }
        }

        public override Type PropertyType
        {
            get { return typeof(bool); }
        }

        public override void SetValueWithoutCommand(object value)
        {
            // The value must be a boxed bool, because any other type makes the cast throw.
            AlarmTemplateStore.Acknowledgement = (bool)value;
        }

        protected override object InternPropertyValue()
        {
            // This mirrors Enable, so a disabled field shows unchecked. For example, Report false
            // with Acknowledgement true reads as false.
            if (!AlarmTemplateStore.Report)
            {
                return false;
            }

            return AlarmTemplateStore.Acknowledgement;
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
            // The resource key is resolved against the assembly that holds RseBusinessLogic and
            // against the General resource set.
            return new MultiLanguageString("UndoDesciption_Acknowledgement", Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase), __Res.ResourceManager.BaseName);
        }
    }
}

/*
 * An alarm class adapter that also tracks the name of the assigned class. It subscribes to
 * NameChanged and calls OnValueChanged, so bound listeners re-read the value after a rename. The
 * subscription follows the class through SetValueWithoutCommand, which detaches from the old class
 * before assigning the new one, and through the base's RegisterEvents/UnregisterEvents pair.
 * Editing is allowed only when Report is on and SendHMIMessages is set. This version uses its own
 * converter and undo text.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.AlarmServices.EventArgs;
using Siemens.Welrator.AlarmServices.Interfaces.AlarmClasses;
using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Logic.Services;
using Siemens.Welrator.Rse.Logic.DataBinding.TypeConverters;
using System;
using System.ComponentModel;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
    /// <summary>
    /// This is an adapter that is used for MessageType
    /// </summary>
    public class AlarmEventsAlarmClassAdapterV13SP1 : AlarmEventsAlarmClassAdapter
    {
        /// <summary>
        /// A separate reference to the alarm service, resolved from the same provider as the base
        /// class's private field.
        /// </summary>
        private IRseAlarmService m_RseAlarmService = null;

        internal AlarmEventsAlarmClassAdapterV13SP1(IAlarmDataTemplate alarmTemplate, IRseSettingsProxy settingsProxy, IPropertyContainer container, IServiceProvider serviceProvider)
            : base(alarmTemplate, settingsProxy, container, serviceProvider)
        {
            m_RseAlarmService = (IRseAlarmService)serviceProvider.GetService(typeof(IRseAlarmService));
        }

        public override bool Enable
        {
            get
            {
                // Turning reporting off disables the field first, in the same way as the
                // acknowledgement adapter.
                if (!AlarmTemplateStore.Report)
                {
                    return false;
                }

                return base.Enable && SettingsProxy.SendHMIMessages;
            }
        }

        public override void SetValueWithoutCommand(object value)
        {

            int classId = (int)value;

            // The handler is detached before the class is replaced; otherwise the old class would
            // keep calling this adapter after the swap.
            if (AlarmTemplateStore.AlarmClass != null)
            {
                AlarmTemplateStore.AlarmClass.NameChanged -= AlarmClass_NameChanged;
            }
            AlarmTemplateStore.AlarmClass = m_RseAlarmService.GetAlarmClass(AlarmTemplateStore.PlcCoreObject, classId);
            // The lookup may return no class, so only a non-null result is subscribed.
            if (AlarmTemplateStore.AlarmClass != null)
            {
                AlarmTemplateStore.AlarmClass.NameChanged += AlarmClass_NameChanged;
            }
        }

        public override TypeConverter TypeConverter
        {
            get
            {
                // A new converter is built on each access, tied to the current PLC core object.
                TypeConverter psTypeConverter = new AlarmClassCollectionConverterV13SP1(AlarmTemplateStore.PlcCoreObject,
                                                                                            ServiceProvider);
                return psTypeConverter;
            }
        }

        protected override Automation.Basics.MultiLanguageString GetUndoDescription()
        {
            // Uses the category-specific resource key instead of the key used by the base class.
            return new MultiLanguageString("UndoDesciption_AlarmClassOfCategory", System.IO.Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase), __res.General.ResourceManager.BaseName);
        }

        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            // Subscribes after the base registration, and the matching detach in UnregisterEvents
            // runs before the base cleanup.
            if (AlarmTemplateStore.AlarmClass != null)
            {
                AlarmTemplateStore.AlarmClass.NameChanged += AlarmClass_NameChanged;
            }
        }

        protected override void UnregisterEvents()
        {
            // Detaches from the class assigned now. This is the subscribed class as long as every
            // replacement went through SetValueWithoutCommand.
            if (AlarmTemplateStore.AlarmClass != null)
            {
                AlarmTemplateStore.AlarmClass.NameChanged -= AlarmClass_NameChanged;
            }
            base.UnregisterEvents();
        }



        private void AlarmClass_NameChanged(object sender, AlarmEventArgs args)
        {
            // A rename changes the displayed value, so listeners are told to re-read it.
            OnValueChanged();
        }
    }
}

/*
 * Binds the template's alarm class as a property. Reading returns the class's GlobalId, and
 * writing looks up a class id through IRseAlarmService for the template's PLC core object. When
 * Report is off, the read falls back: an assigned class that does not require acknowledgement is
 * shown as is. Otherwise the first class named AlarmClassConstants.Names[1] is shown, or null if
 * no class matches. Derived versions supply the type converter.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.AlarmServices.Constants;
using Siemens.Welrator.AlarmServices.Interfaces.AlarmClasses;
using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Logic.Services;
using System;
using System.IO;
using __Res = Siemens.Welrator.Rse.Logic.__res.General;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
    /// <summary>
    /// AlarmEventsAlarmClassAdapter is an adapter that is used for MessageType
    /// </summary>
    public abstract class AlarmEventsAlarmClassAdapter : MessageTypePropertyAdapterBase
    {
        /// <summary>
        /// Resolved once in the constructor and used both for looking up a class by id and for
        /// listing all classes.
        /// </summary>
        private IRseAlarmService m_RseAlarmService = null;

        internal AlarmEventsAlarmClassAdapter(IAlarmDataTemplate alarmTemplate, IRseSettingsProxy settingsProxy, IPropertyContainer container, IServiceProvider serviceProvider)
            : base(alarmTemplate, settingsProxy, container, serviceProvider)
        {
            // Precondition: the provider must supply IRseAlarmService, because
            // SetValueWithoutCommand and InternPropertyValue both call it without a null check.
            m_RseAlarmService = (IRseAlarmService)serviceProvider.GetService(typeof(IRseAlarmService));
        }

        public override string PropertyName
        {
            get { return "AlarmClass"; }
        }

        public override Type PropertyType
        {
            get { return typeof(string); }
        }

        public override void SetValueWithoutCommand(object value)
        {
            // The value is expected as a boxed int class id. The looked-up class replaces the
            // template's current one, and what an unknown id yields depends on the service.
            int classId = (int)value;
            AlarmTemplateStore.AlarmClass = m_RseAlarmService.GetAlarmClass(AlarmTemplateStore.PlcCoreObject, classId);
        }

        protected override object InternPropertyValue()
        {
            object alarmClassId = null;

            // Without reporting, an assigned class is kept only if it does not require
            // acknowledgement.
            if (!AlarmTemplateStore.Report)
            {
                if (AlarmTemplateStore != null && AlarmTemplateStore.AlarmClass != null && !AlarmTemplateStore.AlarmClass.Acknowledgement)
                {
                    alarmClassId = AlarmTemplateStore.AlarmClass.GlobalId;
                }
                else
                {
                    //try to get Error alarm class with same name
                    IAlarmClass[] alarmClasses = m_RseAlarmService.GetAllAlarmClasses(AlarmTemplateStore.PlcCoreObject);

                    // Classes are scanned in the order the service returns them. Null entries are
                    // skipped, and the first name match wins.
                    if (alarmClasses != null && alarmClasses.Length > 0)
                    {
                        foreach (IAlarmClass alarmClass in alarmClasses)
                        {
                            if (alarmClass != null && alarmClass.Name == AlarmClassConstants.Names[1])
                            {
                                alarmClassId = alarmClass.GlobalId;
                                break;
                            }
                        }
                    }
                }
            }
            else if (AlarmTemplateStore != null && AlarmTemplateStore.AlarmClass != null)
            {
                // With reporting on, any assigned class is shown. If none is assigned, the value
                // stays null.
                alarmClassId = AlarmTemplateStore.AlarmClass.GlobalId;
            }
            // Null means that no class could be determined.
            return alarmClassId;
        }

        protected override MultiLanguageString GetUndoDescription()
        {
            return new MultiLanguageString("UndoDesciption_AlarmClass", Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase), __Res.ResourceManager.BaseName);
        }
    }
}

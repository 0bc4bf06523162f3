/*
 * Differs from the V13 SP1 diagnostic alarm only in the send-and-acknowledge template it builds;
 * all alarm writing, text and class handling is inherited unchanged.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.RSE.Interfaces.Logic.BusinessLogic.Serializer;

namespace Siemens.Welrator.Rse.Logic.BusinessLogic
{
    class DiagnosticAlarm_V14 : DiagnosticAlarmV13SP1
    {
        public DiagnosticAlarm_V14(AlarmCategoryTypeId categoryId, ICoreObject plcCoreObject, IServiceProvider serviceProvider, int errorTextListID, Siemens.Automation.DomainServices.ITextList textList254, RseAlarmManager rseAlarmManager) : base(categoryId, plcCoreObject, serviceProvider, errorTextListID, textList254, rseAlarmManager)
        {
        }

        /// <summary>
        /// The inherited GetAlarmEventsTemplate calls this for the metadata entry matching the
        /// event class, so overriding it is enough to switch every template use to V14.
        /// </summary>
        protected override AlarmSendAndAcknowledgeTemplate CreateAlarmSendAndAcknowledgeTemplate(IAlarmDataTemplateDefaults data)
        {
            return new AlarmSendAndAcknowledgeTemplateV14(data, PlcCoreObject, ServiceProvider);
        }
    }
}

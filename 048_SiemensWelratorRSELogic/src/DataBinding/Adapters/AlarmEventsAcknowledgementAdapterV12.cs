/*
 * A concrete acknowledgement adapter that adds nothing of its own: enable, value, converter and
 * undo behaviour all come unchanged from AlarmEventsAcknowledgementAdapter. Its constructor is
 * internal, so only this assembly creates it.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using System;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
    /// <summary>
    /// This is an adapter that is used for MessageType
    /// </summary>
    public class AlarmEventsAcknowledgementAdapterV12 : AlarmEventsAcknowledgementAdapter
    {
        internal AlarmEventsAcknowledgementAdapterV12(IAlarmDataTemplate alarmTemplate, IRseSettingsProxy settingsProxy, IPropertyContainer container, IServiceProvider serviceProvider)
            : base(alarmTemplate, settingsProxy, container, serviceProvider)
        { }
    }
}

using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.AlarmServices.EventArgs;
using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
    /// <summary>
    /// This is an adapter that is used for MessageType
    /// </summary>
    public class AlarmEventsAcknowledgementAdapterV13SP1 : AlarmEventsAcknowledgementAdapter
    {
        private Action m_DetachAlarmClass;
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "From old PropertyHandling. Will be changed when msg and service types are ready.")]
        internal AlarmEventsAcknowledgementAdapterV13SP1(IAlarmDataTemplate alarmTemplate, IRseSettingsProxy settingsProxy, IPropertyContainer container, IServiceProvider serviceProvider)
            : base(alarmTemplate, settingsProxy, container, serviceProvider)
        { }

        /// <summary>
        /// Additionally listens to the alarm class so that a change of its acknowledgement setting
        /// refreshes this property.
        /// </summary>
        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            if (AlarmTemplateStore.AlarmClass != null)
            {
                var alarmClass = AlarmTemplateStore.AlarmClass;
                alarmClass.AcknowledgementChanged += AlarmClass_AcknowledgementChanged;
                m_DetachAlarmClass = () => { alarmClass.AcknowledgementChanged -= AlarmClass_AcknowledgementChanged; };
            }
        }

        /// <summary>
        /// Detaches from the alarm class before the base cleanup, the reverse of RegisterEvents. If
        /// AlarmClass was replaced in between, this still detaches from the object that was
        /// subscribed.
        /// </summary>
        protected override void UnregisterEvents()
        {
            if (m_DetachAlarmClass != null)
            {
                m_DetachAlarmClass();
                m_DetachAlarmClass = null;
            }
            base.UnregisterEvents();
        }

        private void AlarmClass_AcknowledgementChanged(object sender, AlarmEventArgs args)
        {
            OnValueChanged();
        }
    }
}

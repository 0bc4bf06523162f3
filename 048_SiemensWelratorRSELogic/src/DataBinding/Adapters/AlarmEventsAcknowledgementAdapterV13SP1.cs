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
                AlarmTemplateStore.AlarmClass.AcknowledgementChanged += AlarmClass_AcknowledgementChanged;
            }
        }

        /// <summary>
        /// Detaches from the alarm class before the base cleanup, the reverse of RegisterEvents. If
        /// AlarmClass was replaced in between, this detaches from the new object and not the one
        /// subscribed.
        /// </summary>
        protected override void UnregisterEvents()
        {
            if (AlarmTemplateStore.AlarmClass != null)
            {
                AlarmTemplateStore.AlarmClass.AcknowledgementChanged -= AlarmClass_AcknowledgementChanged;
            }
            base.UnregisterEvents();
        }

        private void AlarmClass_AcknowledgementChanged(object sender, AlarmEventArgs args)
        {
            OnValueChanged();
        }
    }
}

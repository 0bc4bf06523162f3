/*
 * Builds the property set for one alarm data template. Each adapter is created against the same
 * template, settings proxy and service provider, and is added to this container. Every adapter
 * gets this container as its parent, so all of them exist as soon as the constructor returns. The
 * last two adapters are given only the container and the provider, not the template.
 */
using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Logic.DataBinding.Adapters;
using System;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Containers
{
    /// <summary>
    /// This is a container for the <see cref="AlarmDataTemplate"/>. Create an adapter and register them
    /// in the constructor
    /// </summary>
    public class MessageTypePropertyContainer : PropertyContainerBase
    {
        internal MessageTypePropertyContainer(IAlarmDataTemplate alarmTextTemplate, IRseSettingsProxy settingsProxy, IServiceProvider serviceProvider)
        {
            this.Add(new MessageTextAdapter(alarmTextTemplate, settingsProxy, this, serviceProvider));
            this.Add(new InfoTextAdapter(alarmTextTemplate, settingsProxy, this, serviceProvider));
            this.Add(new AlarmClassAdapter(alarmTextTemplate, settingsProxy, this, serviceProvider));
            this.Add(new AlarmPriorityAdapter(alarmTextTemplate, settingsProxy, this, serviceProvider));
            this.Add(new AlarmAcknowlegementGroupAdapter(alarmTextTemplate, settingsProxy, this, serviceProvider));
            this.Add(new AlarmDisplayClassAdapter(alarmTextTemplate, settingsProxy, this, serviceProvider));
            this.Add(new AlarmReportAdapter(alarmTextTemplate, settingsProxy, this, serviceProvider));
            this.Add(new AlarmMustBeAcknowledgedAdapter(alarmTextTemplate, settingsProxy, this, serviceProvider));
            this.Add(new StandardTextEnDisableAdapter(alarmTextTemplate, settingsProxy, this, serviceProvider));
            // These two adapters are also part of RsePropertyContainer.
            this.Add(new EnableRseAdapter(this, serviceProvider));
            this.Add(new NetworkFaultsAsMaintenanceAdapter(this, serviceProvider));
        }
    }
}

/*
 * Completes the alarm class adapter by supplying AlarmClassCollectionConverterV12, built from the
 * template's PLC core object and the adapter's service provider. Reading, writing and undo text
 * all come from AlarmEventsAlarmClassAdapter.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Logic.DataBinding.TypeConverters;
using System;
using System.ComponentModel;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
    /// <summary>
    /// This is an adapter that is used for MessageType
    /// </summary>
    public class AlarmEventsAlarmClassAdapterV12 : AlarmEventsAlarmClassAdapter
    {
        internal AlarmEventsAlarmClassAdapterV12(IAlarmDataTemplate alarmTemplate, IRseSettingsProxy settingsProxy, IPropertyContainer container, IServiceProvider serviceProvider)
            : base(alarmTemplate, settingsProxy, container, serviceProvider)
        { }

        public override TypeConverter TypeConverter
        {
            get
            {
                // A fresh converter is built on each access, so it always uses the template's
                // current PLC core object.
                TypeConverter psTypeConverter = new AlarmClassCollectionConverterV12(AlarmTemplateStore.PlcCoreObject,
                                                                                            ServiceProvider);
                return psTypeConverter;
            }
        }
    }
}

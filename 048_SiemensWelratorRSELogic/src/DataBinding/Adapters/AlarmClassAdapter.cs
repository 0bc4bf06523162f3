/*
 * Binds an alarm template's alarm class to a property entry. A read returns the GlobalId of the
 * class object held by the template store, or null when the store or its class is missing. A write
 * takes an int and has the alarm service resolve it to an alarm class object for the template's
 * PLC, then stores that object. The alarm service is fetched once, in the constructor. Event
 * handling extends the base registration with RegisterEvents2, and
 * UnregisterEventsAlarmTemplateStore undoes it.
 */
using System;
using System.ComponentModel;
using System.IO;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Diagnostics;
using Siemens.Welrator.Rse.Logic.DataBinding.TypeConverters;

using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Logic.Services;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
  public class AlarmClassAdapter : MessageTypePropertyAdapterBase
  {
    private IRseAlarmService m_RseAlarmService;

    internal AlarmClassAdapter(IAlarmDataTemplate alarmTemplate, IRseSettingsProxy settingsProxy, IPropertyContainer container, IServiceProvider serviceProvider)
      : base(alarmTemplate, settingsProxy, container, serviceProvider)
    {
      // Fetched once. If the provider has no IRseAlarmService, this stays null and every later
      // write fails with a NullReferenceException.
      m_RseAlarmService = (IRseAlarmService)(serviceProvider.GetService(typeof(IRseAlarmService)));
    }

    public override string PropertyName
    {
      get { return "AlarmClass"; }
    }

    public override void SetValueWithoutCommand(object value)
    {
      // Unboxing throws an InvalidCastException for any value that is not a boxed int, and a
      // NullReferenceException for null, before the store is touched.
      int alarmClassIndex = (int)value;

      AlarmTemplateStore.AlarmClass = m_RseAlarmService.GetAlarmClass(AlarmTemplateStore.PlcCoreObject, alarmClassIndex);
    }

    protected override object InternPropertyValue()
    {
      // Stays null when there is no store or no class, so an unset alarm class reads as null
      // rather than as a number.
      Object alarmClassIndex = null;
      if ((AlarmTemplateStore != null) && (AlarmTemplateStore.AlarmClass != null))
      {
        alarmClassIndex = AlarmTemplateStore.AlarmClass.GlobalId;
      }
      return alarmClassIndex;
    }

    public override Type PropertyType
    {
      get { return typeof(string); }
    }

    public override TypeConverter TypeConverter
    {
      // A new converter is built on each access from the store's current PLC core object, so it
      // always works against the PLC the template belongs to at that moment.
      get { return new AlarmClassCollectionConverterV12(AlarmTemplateStore.PlcCoreObject, ServiceProvider); }
    }

    protected override MultiLanguageString GetUndoDescription()
    {
      // Get Undodescription for this command
      return new MultiLanguageString("UndoDesciption_AlarmClass", Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase), Siemens.Welrator.Rse.Logic.__res.General.ResourceManager.BaseName);
    }

    protected override void RegisterEvents()
    {
      base.RegisterEvents();

      // Pairs with UnregisterEventsAlarmTemplateStore in UnregisterEvents, so the two overrides
      // must be changed together.
      RegisterEvents2();
    }

    protected override void UnregisterEvents()
    {
      base.UnregisterEvents();

      UnregisterEventsAlarmTemplateStore();
    }
  }
}

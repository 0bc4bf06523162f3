/*
 * Exposes an alarm template's display class number as an editable property. The int passes
 * straight to and from the store's DisplayClass with no lookup or range check. A new
 * AlarmDisplayClassConverter is created on each access, and undo entries use the DisplayClass
 * resource key.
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
using Siemens.Welrator.Rse.Logic.Services;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
  public class AlarmDisplayClassAdapter : MessageTypePropertyAdapterBase
  {
    internal AlarmDisplayClassAdapter(IAlarmDataTemplate alarmTemplate, IRseSettingsProxy settingsProxy, IPropertyContainer container, IServiceProvider serviceProvider)
      : base(alarmTemplate, settingsProxy, container, serviceProvider)
    {
    }

    public override string PropertyName
    {
      get { return "DisplayClass"; }
    }

    public override void SetValueWithoutCommand(object value)
    {
      // The value must be a boxed int. Null or any other type throws here and leaves DisplayClass
      // unchanged.
      int displayClassId = (int)value;

      AlarmTemplateStore.DisplayClass = displayClassId;
    }

    protected override object InternPropertyValue()
    {
      // The store is not null-checked here, unlike in AlarmClassAdapter, so it must be set before
      // the value is read.
      return AlarmTemplateStore.DisplayClass;
    }

    public override Type PropertyType
    {
      get { return typeof(string); }
    }

    public override TypeConverter TypeConverter
    {
      get { return new AlarmDisplayClassConverter(); }
    }

    protected override MultiLanguageString GetUndoDescription()
    {
      // Get Undodescription for this command
      return new MultiLanguageString("UndoDesciption_DisplayClass", Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase), Siemens.Welrator.Rse.Logic.__res.General.ResourceManager.BaseName);
    }
  }
}

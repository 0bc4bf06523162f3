/*
 * Binds the template's Report flag to a boolean property rendered by RSEBooleanConverter. Reads
 * return the stored flag unchanged, and undo entries use the Report resource key.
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
  public class AlarmReportAdapter : MessageTypePropertyAdapterBase
  {
    internal AlarmReportAdapter(IAlarmDataTemplate alarmTemplate, IRseSettingsProxy settingsProxy, IPropertyContainer container, IServiceProvider serviceProvider)
      : base(alarmTemplate, settingsProxy, container, serviceProvider)
    {
    }

    public override string PropertyName
    {
      get { return "AlarmReport"; }
    }

    public override void SetValueWithoutCommand(object value)
    {
      // Only a boxed Boolean is written. Null or any other type returns without an error and
      // without changing the store, so the previous Report value stays in place.
      if (value is Boolean)
      {
        AlarmTemplateStore.Report = (Boolean)value;
      }
    }

    protected override object InternPropertyValue()
    {
      // The flag is returned as a Boolean, and RSEBooleanConverter turns it into the displayed
      // form.
      return AlarmTemplateStore.Report;
    }

    public override Type PropertyType
    {
      get { return typeof(string); }
    }

    public override TypeConverter TypeConverter
    {
      get { return new RSEBooleanConverter(); }
    }

    protected override MultiLanguageString GetUndoDescription()
    {
      // Get Undodescription for this command
      return new MultiLanguageString("UndoDesciption_Report", Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase), Siemens.Welrator.Rse.Logic.__res.General.ResourceManager.BaseName);
    }
  }
}

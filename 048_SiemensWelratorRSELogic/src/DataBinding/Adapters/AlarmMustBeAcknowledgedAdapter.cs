/*
 * Binds the template's Acknowledgement flag to a boolean property shown through
 * RSEBooleanConverter. Reads and writes pass the flag through unchanged, and undo entries use the
 * MustBeAcknowledged resource key.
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
  public class AlarmMustBeAcknowledgedAdapter : MessageTypePropertyAdapterBase
  {
    internal AlarmMustBeAcknowledgedAdapter(IAlarmDataTemplate alarmTemplate, IRseSettingsProxy settingsProxy, IPropertyContainer container, IServiceProvider serviceProvider)
      : base(alarmTemplate, settingsProxy, container, serviceProvider)
    {
    }

    public override string PropertyName
    {
      get { return "MustBeAcknowledged"; }
    }

    public override void SetValueWithoutCommand(object value)
    {
      // This is a direct unbox, so a value that is not a boxed Boolean throws. AlarmReportAdapter
      // instead ignores such values.
      AlarmTemplateStore.Acknowledgement = (Boolean)value;
    }

    protected override object InternPropertyValue()
    {
      return AlarmTemplateStore.Acknowledgement;
    }

    public override Type PropertyType
    {
      get { return typeof(string); }
    }

    public override TypeConverter TypeConverter
    {
      get { return new RSEBooleanConverter(); }
    }

    /// <summary>
    /// The undo text is looked up by its key, the file name of the business-logic assembly without
    /// its extension, and the base name of the General resource manager.
    /// </summary>
    protected override MultiLanguageString GetUndoDescription()
    {
      // Get Undodescription for this command
      return new MultiLanguageString("UndoDesciption_MustBeAcknowledged", Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase), Siemens.Welrator.Rse.Logic.__res.General.ResourceManager.BaseName);
    }
  }
}

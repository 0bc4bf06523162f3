/*
 * Edits an alarm template's main message text in the current editing language. It converts between
 * the stored text and its GUI form with the template's placeholder list in both directions. The
 * editing language is read from the settings service on each call. Unlike InfoTextAdapter, a write
 * casts the value to string directly instead of testing its type first.
 */
using System;
using System.ComponentModel;
using System.IO;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Diagnostics;

using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Logic.Services;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
  public class MessageTextAdapter : MessageTypePropertyAdapterBase
  {
    private IRseSettingsService m_RseSettings;

    internal MessageTextAdapter(IAlarmDataTemplate alarmTemplate, IRseSettingsProxy settingsProxy, IPropertyContainer container, IServiceProvider serviceProvider)
      : base(alarmTemplate, settingsProxy, container, serviceProvider)
    {
      // Fetched once. A provider without IRseSettingsService leaves this null, and then every read
      // and write throws.
      m_RseSettings = (IRseSettingsService)(serviceProvider.GetService(typeof(IRseSettingsService)));
    }

    public override string PropertyName
    {
      get { return "MessageText"; }
    }

    public override void SetValueWithoutCommand(object value)
    {
      // A non-string value throws an InvalidCastException here. Null passes the cast and reaches
      // the converter as null.
      string faultCategroyMessageText = ConvertGuiStringToToFaultCategroyText((string)value, AlarmTemplateStore.Defaults.PlaceholderList);
      AlarmTemplateStore.SetText(faultCategroyMessageText, m_RseSettings.GetEditingLanguage());
    }

    protected override object InternPropertyValue()
    {
      // The language is looked up on each read, so after a language switch the next read shows
      // that language's text.
      return ConvertFaultCategroyTextToGuiString(AlarmTemplateStore.GetText(m_RseSettings.GetEditingLanguage()), AlarmTemplateStore.Defaults.PlaceholderList);
    }

    public override bool ValidateValue(object inputValue, IErrorInfo errorInfo)
    {
      // Every input is accepted. Nothing checks the text before it is converted and stored.
      return true;
    }

    public override Type PropertyType
    {
      get { return typeof(string); }
    }

    public override TypeConverter TypeConverter
    {
      get { return new StringConverter(); }
    }

    protected override MultiLanguageString GetUndoDescription()
    {
      // Get Undodescription for this command
      return new MultiLanguageString("UndoDesciption_AlarmText", Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase), Siemens.Welrator.Rse.Logic.__res.General.ResourceManager.BaseName);
    }
  }
}

/*
 * Edits an alarm template's info text in the current editing language. A read takes the stored
 * text for that language and converts it to its GUI form using the template's placeholder list. A
 * write converts back with the same list before storing, so placeholders are translated in both
 * directions. The editing language is fetched from the settings service on every call, so changing
 * it changes which text is shown and edited. Any input passes validation.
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
  public class InfoTextAdapter : MessageTypePropertyAdapterBase
  {
    private IRseSettingsService m_RseSettings;

    internal InfoTextAdapter(IAlarmDataTemplate alarmTemplate, IRseSettingsProxy settingsProxy, IPropertyContainer container, IServiceProvider serviceProvider)
      : base(alarmTemplate, settingsProxy, container, serviceProvider)
    {
      // Fetched once. Both reading and writing depend on this service for the editing language.
      m_RseSettings = (IRseSettingsService)(serviceProvider.GetService(typeof(IRseSettingsService)));
    }

    public override string PropertyName
    {
      get { return "InfoText"; }
    }

    public override void SetValueWithoutCommand(object value)
    {
      // Non-string values, including null, are ignored without an error and leave the stored text
      // as it was.
      if (value is String)
      {
        // The GUI text is converted with the template's Defaults placeholder list before it
        // reaches the store.
        string infoText = ConvertGuiStringToToFaultCategroyText((string)value, AlarmTemplateStore.Defaults.PlaceholderList);
        AlarmTemplateStore.SetInfoText(infoText, m_RseSettings.GetEditingLanguage());
      }
    }

    protected override object InternPropertyValue()
    {
      return ConvertFaultCategroyTextToGuiString(AlarmTemplateStore.GetInfoText(m_RseSettings.GetEditingLanguage()), AlarmTemplateStore.Defaults.PlaceholderList);
    }

    public override bool ValidateValue(object inputValue, IErrorInfo errorInfo)
    {
      // Every input is accepted. Nothing checks the text or its placeholders before
      // SetValueWithoutCommand stores it.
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
      return new MultiLanguageString("UndoDesciption_InfoText", Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase), Siemens.Welrator.Rse.Logic.__res.General.ResourceManager.BaseName);
    }
  }
}

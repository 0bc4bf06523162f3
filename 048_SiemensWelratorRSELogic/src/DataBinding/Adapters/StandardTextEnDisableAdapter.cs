/*
 * Exposes a string-typed binding property named RseButtonStandardTexts whose value is always an
 * empty string and whose writes are discarded. Whether it can be edited follows the inherited
 * Enable flag.
 */
using System;
using System.ComponentModel;
using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
  public class StandardTextEnDisableAdapter : MessageTypePropertyAdapterBase
  {
    internal StandardTextEnDisableAdapter(IAlarmDataTemplate alarmTemplate, IRseSettingsProxy settingsProxy, Siemens.Automation.Basics.DataBinding.IPropertyContainer container, IServiceProvider serviceProvider)
      : base(alarmTemplate, settingsProxy, container, serviceProvider)
    {
    }

    public override string PropertyName
    {
      get
      {
        return "RseButtonStandardTexts";
      }
    }

    /// <summary>
    /// Any assigned value is dropped, so reads keep returning the empty string.
    /// </summary>
    public override void SetValueWithoutCommand(object value)
    {
    }

    protected override object InternPropertyValue()
    {
      return "";
    }

    public override Type PropertyType
    {
      get
      {
        return typeof(string);
      }
    }

    public override TypeConverter TypeConverter
    {
      get
      {
        // Each read of this property creates a new StringConverter.
        return new StringConverter();
      }
    }

    public override bool ReadOnly
    {
      get
      {
        // Editable exactly when Enable is true.
        return !Enable;
      }
    }
  }
}

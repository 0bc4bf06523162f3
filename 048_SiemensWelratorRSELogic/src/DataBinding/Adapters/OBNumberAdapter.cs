/*
 * Displays an OB's fixed number as a disabled, read-only Int32 property. The number is set once at
 * construction, writes are ignored, and validation only checks that RSEInt32Converter can convert
 * the input.
 */
using System;
using System.ComponentModel;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Diagnostics;
using Siemens.Welrator.Rse.Logic.DataBinding.TypeConverters;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
  public class OBNumberAdapter : PropertyAdapterBase
  {
    private int m_OBNumber;

    internal OBNumberAdapter(int obNumber, IPropertyContainer container, IServiceProvider serviceProvider)
        : base(container, serviceProvider)
    {
      m_OBNumber = obNumber;
    }

    public override string PropertyName
    {
      get { return "OBNumber"; }
    }

    public override Type PropertyType
    {
      get { return typeof(Int32); }
    }

    /// <summary>
    /// Any write is discarded, so the displayed number never changes after construction.
    /// </summary>
    public override void SetValueWithoutCommand(object value)
    {
    }

    protected override object InternPropertyValue()
    {
      return m_OBNumber;
    }

    public override Boolean Enable
    {
      get
      {
        return false;
      }
    }

    public override Boolean ReadOnly
    {
      get
      {
        // Always true, because Enable always returns false.
        return !Enable;
      }
    }

    public override TypeConverter TypeConverter
    {
      get { return new RSEInt32Converter(); }
    }

    public override Boolean ValidateValue(object inputValue, IErrorInfo errorInfo)
    {
      return ValidateInputTypeIsConvertable(inputValue, TypeConverter, errorInfo);
    }
  }
}

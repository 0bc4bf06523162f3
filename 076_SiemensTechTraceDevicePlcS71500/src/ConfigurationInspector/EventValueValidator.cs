/*
 * Checks the event match values typed for a trace trigger against the data type of its trigger
 * tag. Each value string is parsed by the IVatSyntaxCheck service with the tag's type class and
 * then range-checked by an EventValueConverter built for that type class. For range events, the
 * two values are also compared so that the lower one does not exceed the upper one.
 * EventMatchValueCount decides from the event type how many values need checking: none, one or
 * two. Results come back as an ErrorState, with a resource message in the out parameter.
 */
namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector
{
  using Siemens.Automation.Basics.DataBinding;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.PlcLanguages.VatService;
  using Siemens.TechTrace.Editor.Common;
  using System;

  /// <summary>Validate the event value to be a valid event match value for the corresponding trigger tag.</summary>
  internal class EventValueValidator : IEventValueValidator
  {
    private readonly IServiceProvider m_Services;
    private readonly TypeClass m_TriggerTagOperandType;
    private readonly EventType m_EventType;

    /// <summary>Constructor of <see cref="EventValueValidator"/>.</summary>
    public EventValueValidator(IServiceProvider services, TypeClass triggerTagOperandType, EventType eventType)
    {
      // Only the service provider is checked for null; the type class and event type are stored as
      // given and fix the behaviour of every later call.
      ExceptionHelper.ThrowIfNull(services, "services");
      this.m_Services = services;
      this.m_TriggerTagOperandType = triggerTagOperandType;
      this.m_EventType = eventType;
    }

    /// <summary>Validate the event match value.</summary>
    public ErrorState ValidateEventMatchValue(string inputValue, out string errorDescription)
    {
      errorDescription = string.Empty;
      // Event types that take no value, such as pattern events, pass without parsing anything.
      int count = EventMatchValueCount(m_EventType);
      if (count < 1)
      {
        return ErrorState.NoError;
      }

      // The syntax check service is fetched from the provider on each call rather than held in a
      // field.
      IVatSyntaxCheck syntaxCheck = BusinessLogicHelper.GetService<IVatSyntaxCheck>(m_Services);

      var convertedValue = this.ValidateEventMatchValue(inputValue, syntaxCheck, out errorDescription);
      // Both a null result and a non-empty message count as failure; the message set by the inner
      // method is passed back unchanged.
      if ((convertedValue == null) || (errorDescription.Length > 0))
      {
        return ErrorState.Error;
      }

      return ErrorState.NoError;
    }

    /// <summary>Validate the event match value 1.</summary>
    public ErrorState ValidateEventMatchValue1(string inputValue, string eventMatchValue2, out string errorDescription)
    {
      errorDescription = string.Empty;
      int count = EventMatchValueCount(m_EventType);
      if (count < 1)
      {
        return ErrorState.NoError;
      }

      IVatSyntaxCheck syntaxCheck = BusinessLogicHelper.GetService<IVatSyntaxCheck>(m_Services);

      var value1 = this.ValidateEventMatchValue(inputValue, syntaxCheck, out errorDescription);
      if ((value1 == null) || (errorDescription.Length > 0))
      {
        return ErrorState.Error;
      }

      // A single-value event has no second value, so no ordering check is made.
      if (count < 2)
      {
        return ErrorState.NoError;
      }

      string valueTwoErrorDescription;
      // The second value is parsed only so that the pair can be compared. If it fails, the first
      // value still passes here, because ValidateEventMatchValue2 reports that failure for the
      // second value itself.
      var value2 = this.ValidateEventMatchValue(eventMatchValue2, syntaxCheck, out valueTwoErrorDescription);
      if ((value2 == null) || (valueTwoErrorDescription.Length > 0))
      {
        return ErrorState.NoError;
      }

      // For example, a TC_INT tag with value 1 equal to 5 and value 2 equal to -3 fails the
      // comparison, so the lower-bound message is returned.
      if (this.ValidateEventMatchValueCompare(value1, value2) != ErrorState.NoError)
      {
        errorDescription = CultureVariant.Resources.EventValueLowerBound_ValueBiggerThanUpperBound;
        return ErrorState.Error;
      }

      return ErrorState.NoError;
    }

    /// <summary>Validate the event match value 2.</summary>
    public ErrorState ValidateEventMatchValue2(string inputValue, string eventMatchValue1, out string errorDescription)
    {
      errorDescription = string.Empty;
      int count = EventMatchValueCount(m_EventType);
      // The second value exists only for range events, so any other event type passes.
      if (count < 2)
      {
        return ErrorState.NoError;
      }

      IVatSyntaxCheck syntaxCheck = BusinessLogicHelper.GetService<IVatSyntaxCheck>(m_Services);

      var value2 = this.ValidateEventMatchValue(inputValue, syntaxCheck, out errorDescription);
      if ((value2 == null) || (errorDescription.Length > 0))
      {
        return ErrorState.Error;
      }

      string valueOneErrorDescription;
      // This mirrors ValidateEventMatchValue1: an unparsable first value is left to that method,
      // and only a valid pair is checked for order.
      var value1 = this.ValidateEventMatchValue(eventMatchValue1, syntaxCheck, out valueOneErrorDescription);
      if ((value1 == null) || (valueOneErrorDescription.Length > 0))
      {
        return ErrorState.NoError;
      }

      if (this.ValidateEventMatchValueCompare(value1, value2) != ErrorState.NoError)
      {
        errorDescription = CultureVariant.Resources.EventValueUpperBound_ValueSmallerThanLowerBound;
        return ErrorState.Error;
      }

      return ErrorState.NoError;
    }

    /// <summary>Validate the event match value by using the appropiate <paramref name="syntaxCheck"/> service.</summary>
    /// <param name="inputValue">Is the value to verify.</param>
    /// <param name="syntaxCheck">Is the service to use.</param>
    /// <param name="errorDescription">Is the error reported to the caller.</param>
    /// <returns>Returns the converted value as a signed (or unsigned) integer or as a double (floating) point value.</returns>
    protected virtual ValueType ValidateEventMatchValue(string inputValue, IVatSyntaxCheck syntaxCheck, out string errorDescription)
    {
      // An empty string gets its own message, distinct from a parse failure.
      errorDescription = string.Empty;

      // verify that the configured event match is not empty
      if (inputValue.Length == 0)
      {
        errorDescription = CultureVariant.Resources.EventValue_MissingReferenceValue;
        return null;
      }

      // identify the type of the event match value
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant value;
      // The parser is given the trigger tag's type class, so the same text can yield different
      // constants for different tags.
      if (!syntaxCheck.ParseValue(inputValue, Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format.None, m_TriggerTagOperandType, out value, null))
      {
        errorDescription = CultureVariant.Resources.EventValue_CannotConvert;
        return null;
      }

      // A constant that parses but has a different type class than the trigger tag is rejected
      // before any range check.
      if (value.Type.TypeClass != m_TriggerTagOperandType)
      {
        errorDescription = CultureVariant.Resources.EventValue_CannotConvertToTriggerTag;
        return null;
      }

      // create a converter that can convert the value to the corresponding trigger tag data type
      EventValueConverter converter;
      // Signed integer and time types get an Int64 converter, unsigned and bit-string types get a
      // UInt64 converter, and REAL and LREAL get a double converter. The bounds are those of the
      // tag's own width, so the 64-bit value read below is narrowed to the tag's range.
      switch (m_TriggerTagOperandType)
      {
        case TypeClass.TC_INT:
          converter = new EventValueConverterInt64(SByte.MinValue, SByte.MaxValue);
          break;

        case TypeClass.TC_IW:
          converter = new EventValueConverterInt64(Int16.MinValue, Int16.MaxValue);
          break;

        case TypeClass.TC_DW:
          converter = new EventValueConverterInt64(Int32.MinValue, Int32.MaxValue);
          break;

        case TypeClass.TC_DWX:
          converter = new EventValueConverterInt64(Int64.MinValue, Int64.MaxValue);
          break;

        case TypeClass.TC_BYTE:
        case TypeClass.TC_USINT:
          converter = new EventValueConverterUInt64(Byte.MinValue, Byte.MaxValue);
          break;

        case TypeClass.TC_UINT:
        case TypeClass.TC_WORD:
          converter = new EventValueConverterUInt64(UInt16.MinValue, UInt16.MaxValue);
          break;

        case TypeClass.TC_DWORD:
        case TypeClass.TC_UDINT:
          converter = new EventValueConverterUInt64(UInt32.MinValue, UInt32.MaxValue);
          break;

        case TypeClass.TC_LWORD:
        case TypeClass.TC_ULINT:
          converter = new EventValueConverterUInt64(UInt64.MinValue, UInt64.MaxValue);
          break;

        case TypeClass.TC_REAL:
          // The REAL bounds are the float limits held as doubles, so a value that fits a double
          // but not a float returns null.
          converter = new EventValueConverterDouble(Single.MinValue, Single.MaxValue);
          break;

        case TypeClass.TC_LREAL:
          converter = new EventValueConverterDouble(Double.MinValue, Double.MaxValue);
          break;

        case TypeClass.TC_TIME:
          converter = new EventValueConverterInt64(Int32.MinValue, Int32.MaxValue);
          break;

        case TypeClass.TC_LTIME:
          converter = new EventValueConverterInt64(Int64.MinValue, Int64.MaxValue);
          break;

        case TypeClass.TC_TOD:
          converter = new EventValueConverterUInt64(0, 86399999);	// 23:59:59.999
          break;

        case TypeClass.TC_LTOD:
          converter = new EventValueConverterUInt64(0, 86399999999999);	// 23:59:59.999999999
          break;

        case TypeClass.TC_DATE:
          converter = new EventValueConverterUInt64(0, UInt16.MaxValue);
          break;

        case TypeClass.TC_DT:
          converter = new EventValueConverterUInt64(0, Int64.MaxValue);
          break;

        default:
          // A trigger tag type not listed above fails here, before the constant's value is read.
          errorDescription = CultureVariant.Resources.EventValue_UnknownTriggerTagType;
          return null;
      }

      // The getter is chosen by the constant's own data type, and each branch reads the field of
      // matching width and signedness. The converter then selects its overload by that field's
      // type and checks it against the tag bounds.
      Siemens.Welrator.PlcLanguages.PLInterface.IInitInfo initInfo = value.ConstantValue;
      var dataType = initInfo.DataType;
      ValueType convertedValue;
      switch (dataType)
      {
        case TypeClass.TC_INT:
          convertedValue = converter.ValidateValue(initInfo.SIntValue);
          break;

        case TypeClass.TC_IW:
          convertedValue = converter.ValidateValue(initInfo.S7IntVal);
          break;

        case TypeClass.TC_DW:
        case TypeClass.TC_TIME:
          convertedValue = converter.ValidateValue(initInfo.DintVal);
          break;

        case TypeClass.TC_DWX:
        case TypeClass.TC_LTIME:
          convertedValue = converter.ValidateValue(initInfo.LIntVal);
          break;

        case TypeClass.TC_BYTE:
        case TypeClass.TC_USINT:
          convertedValue = converter.ValidateValue(initInfo.USIntValue);
          break;

        case TypeClass.TC_UINT:
        case TypeClass.TC_WORD:
        case TypeClass.TC_DATE:
          convertedValue = converter.ValidateValue(initInfo.UIntVal);
          break;

        case TypeClass.TC_DWORD:
        case TypeClass.TC_UDINT:
        case TypeClass.TC_TOD:
          convertedValue = converter.ValidateValue(initInfo.UDintVal);
          break;

        case TypeClass.TC_LWORD:
        case TypeClass.TC_ULINT:
        case TypeClass.TC_LTOD:
        case TypeClass.TC_DT:
          convertedValue = converter.ValidateValue(initInfo.ULIntVal);
          break;

        case TypeClass.TC_REAL:
          convertedValue = converter.ValidateValue(initInfo.RealVal);
          break;

        case TypeClass.TC_LREAL:
          convertedValue = converter.ValidateValue(initInfo.LRealVal);
          break;

        default:
          convertedValue = null;
          break;
      }

      // Out of range values and data types with no branch above both give null and share the same
      // message.
      if (convertedValue == null)
      {
        errorDescription = CultureVariant.Resources.EventValue_CannotConvertToTriggerTag;
      }

      return convertedValue;
    }

    /// <summary>Validate the lower and upper bound of a range and ensure that the left operand is smaller than or equal to the right operand.</summary>
    private ErrorState ValidateEventMatchValueCompare(ValueType value1, ValueType value2)
    {
      // The converters return boxed long, ulong or double values, so each family is unboxed
      // through Convert into its 64-bit type before comparing. Equal values pass, and any type
      // class not listed returns Error.
      switch (m_TriggerTagOperandType)
      {
        case TypeClass.TC_INT:
        case TypeClass.TC_IW:
        case TypeClass.TC_DW:
        case TypeClass.TC_TIME:
        case TypeClass.TC_DWX:
        case TypeClass.TC_LTIME:
          {
            Int64 y = Convert.ToInt64(value1);
            Int64 z = Convert.ToInt64(value2);
            if (y > z)
            {
              return ErrorState.Error;
            }
          }
          break;

        case TypeClass.TC_BYTE:
        case TypeClass.TC_USINT:
        case TypeClass.TC_UINT:
        case TypeClass.TC_WORD:
        case TypeClass.TC_DWORD:
        case TypeClass.TC_UDINT:
        case TypeClass.TC_LWORD:
        case TypeClass.TC_ULINT:
        case TypeClass.TC_TOD:
        case TypeClass.TC_DATE:
        case TypeClass.TC_LTOD:
        case TypeClass.TC_DT:
          {
            UInt64 y = Convert.ToUInt64(value1);
            UInt64 z = Convert.ToUInt64(value2);
            if (y > z)
            {
              return ErrorState.Error;
            }
          }
          break;

        case TypeClass.TC_REAL:
        case TypeClass.TC_LREAL:
          {
            double y = Convert.ToDouble(value1);
            double z = Convert.ToDouble(value2);
            if (y > z)
            {
              return ErrorState.Error;
            }
          }
          break;

        default:
          return ErrorState.Error;
      }

      return ErrorState.NoError;
    }

    /// <summary>Return the number of values that are required.</summary>
    private static int EventMatchValueCount(EventType eventType)
    {
      // Value events need one match value and Range events need two; Pattern, None and any other
      // parameter kind need none.
      switch (EventTypeExtension.GetEventTypeParameter(eventType))
      {
        case EventTypeParameter.Value:
          return 1;

        case EventTypeParameter.Range:
          return 2;

        case EventTypeParameter.Pattern:
        case EventTypeParameter.None:
        default:
          return 0;
      }
    }
  }
}

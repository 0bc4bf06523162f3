namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector
{
  using System;

  /// <summary>This class is used to convert an event match value to the type of the trigger tag as well as apply the limits.</summary>
  /// <seealso cref="EventValueConverterDouble"/>
  /// <seealso cref="EventValueConverterInt64"/>
  /// <seealso cref="EventValueConverterUInt64"/>
  internal abstract class EventValueConverter
  {
    /// <summary>Validate a 64 bit signed value and converts it to the corresponding data type defined in the configuration.</summary>
    /// <param name="value">Is the value to verify.</param>
    /// <returns>Returns the value converted to the correct data type or 'null' if the value exceeded the permitted limits.</returns>
    public abstract ValueType ValidateValue(long value);

    /// <summary>Validate a 64 bit unsigned value and converts it to the corresponding data type defined in the configuration.</summary>
    /// <param name="value">Is the value to verify.</param>
    /// <returns>Returns the value converted to the correct data type or 'null' if the value exceeded the permitted limits.</returns>
    public abstract ValueType ValidateValue(ulong value);

    /// <summary>Validate a double value and converts it to the corresponding data type defined in the configuration.</summary>
    /// <param name="value">Is the value to verify.</param>
    /// <returns>Returns the value converted to the correct data type or 'null' if the value exceeded the permitted limits.</returns>
    public abstract ValueType ValidateValue(double value);
  }

  /// <summary>This class is the base class for all value converters with a lower and a upper value limit.</summary>
  /// <typeparam name="T">Is the lower, upper bound value data type that must be a struct.</typeparam>
  /// <seealso cref="EventValueConverter"/>
  internal abstract class EventValueConverterLimit<T> : EventValueConverter where T : struct
  {
    /// <summary>
    /// The bounds are inclusive on both ends and are never checked against each other; a lower
    /// bound above the upper bound makes every value fail.
    /// </summary>
    private readonly T m_LowerBound;
    private readonly T m_UpperBound;

    /// <summary>The lower bound, the minimum permitted value.</summary>
    public T LowerBound => m_LowerBound;

    /// <summary>The upper bound, the maximum permitted value.</summary>
    public T UpperBound => m_UpperBound;

    /// <summary>Constructs the value converter.</summary>
    protected EventValueConverterLimit(T lowerBound, T upperBound)
    {
      m_LowerBound = lowerBound;
      m_UpperBound = upperBound;
    }
  }

  /// <summary>This class is used for value conversion and adjustment for doulbe values.</summary>
  /// <seealso cref="EventValueConverter"/>
  internal sealed class EventValueConverterDouble : EventValueConverterLimit<double>
  {
    /// <summary>Constructs the value converter.</summary>
    public EventValueConverterDouble(double lowerBound, double upperBound)
      : base(lowerBound, upperBound)
    {
    }

    /// <summary>Validate a 64 bit signed value and converts it to the corresponding data type defined in the configuration.</summary>
    /// <param name="value">Is the value to verify.</param>
    /// <returns>Returns the value converted to the correct data type or 'null' if the value exceeded the permitted limits.</returns>
    public override ValueType ValidateValue(long value)
    {
      // Converting a long to double can round values beyond 2^53, so two large neighbouring values
      // may both pass or both fail together.
      double newValue = value;
      if ((newValue >= this.LowerBound) && (newValue <= this.UpperBound))
      {
        return newValue;
      }

      return null;
    }

    /// <summary>Validate a 64 bit unsigned value and converts it to the corresponding data type defined in the configuration.</summary>
    /// <param name="value">Is the value to verify.</param>
    /// <returns>Returns the value converted to the correct data type or 'null' if the value exceeded the permitted limits.</returns>
    public override ValueType ValidateValue(ulong value)
    {
      // Same rounding as the signed case: a ulong above 2^53 is compared after rounding to the
      // nearest double.
      double newValue = value;
      if ((newValue >= this.LowerBound) && (newValue <= this.UpperBound))
      {
        return newValue;
      }

      return null;
    }

    /// <summary>Validate a double value and converts it to the corresponding data type defined in the configuration.</summary>
    /// <param name="value">Is the value to verify.</param>
    /// <returns>Returns the value converted to the correct data type or 'null' if the value exceeded the permitted limits.</returns>
    public override ValueType ValidateValue(double value)
    {
      // Infinity and NaN are rejected first; NaN would fail the range test anyway, but infinity
      // could pass if a bound were itself infinite.
      if (Double.IsInfinity(value) || Double.IsNaN(value))
      {
        return null;
      }

      // For REAL the bounds are Single.MinValue and Single.MaxValue, so a double beyond float
      // range returns null instead of overflowing to infinity later.
      if ((value >= this.LowerBound) && (value <= this.UpperBound))
      {
        return value;
      }

      return null;
    }
  }

  /// <summary>This class is used for value conversion and adjustment for long (signed) values.</summary>
  /// <seealso cref="EventValueConverter"/>
  internal sealed class EventValueConverterInt64 : EventValueConverterLimit<Int64>
  {
    /// <summary>Constructs the value converter.</summary>
    public EventValueConverterInt64(Int64 lowerBound, Int64 upperBound)
      : base(lowerBound, upperBound)
    {
    }

    /// <summary>Validate a 64 bit signed value and converts it to the corresponding data type defined in the configuration.</summary>
    /// <param name="value">Is the value to verify.</param>
    /// <returns>Returns the value converted to the correct data type or 'null' if the value exceeded the permitted limits.</returns>
    public override ValueType ValidateValue(long value)
    {
      if ((value >= this.LowerBound) && (value <= this.UpperBound))
      {
        return value;
      }

      return null;
    }

    /// <summary>Validate a 64 bit unsigned value and converts it to the corresponding data type defined in the configuration.</summary>
    /// <param name="value">Is the value to verify.</param>
    /// <returns>Returns the value converted to the correct data type or 'null' if the value exceeded the permitted limits.</returns>
    public override ValueType ValidateValue(ulong value)
    {
      // Values above Int64.MaxValue would wrap negative under the cast, so they are rejected here
      // instead of reaching the range test.
      if (value <= Int64.MaxValue)
      {
        return this.ValidateValue((Int64)value);
      }

      return null;
    }

    /// <summary>Validate a double value and converts it to the corresponding data type defined in the configuration.</summary>
    /// <param name="value">Is the value to verify.</param>
    /// <returns>Returns the value converted to the correct data type or 'null' if the value exceeded the permitted limits.</returns>
    public override ValueType ValidateValue(double value)
    {
      if (Double.IsInfinity(value) || Double.IsNaN(value))
      {
        return null;
      }

      // Only whole numbers are accepted; for example 3.5 leaves a remainder of 0.5 and returns
      // null, while 3.0 passes.
      if (Math.Abs(value - Math.Truncate(value)) > Double.Epsilon)
      {
        return null;
      }
      
      // The range test runs on doubles, so for the full Int64 range the upper bound rounds to 2^63
      // and a value of exactly 2^63 is rejected by a strict test before the cast.
      if ((value >= this.LowerBound) && (value <= this.UpperBound) && (value < (double)Int64.MaxValue))
      {
        return (Int64)value;
      }

      return null;
    }
  }

  /// <summary>This class is used for value conversion and adjustment for long (unsigned) values.</summary>
  /// <seealso cref="EventValueConverter"/>
  internal sealed class EventValueConverterUInt64 : EventValueConverterLimit<UInt64>
  {
    /// <summary>Constructs the value converter.</summary>
    public EventValueConverterUInt64(UInt64 lowerBound, UInt64 upperBound)
      : base(lowerBound, upperBound)
    {
    }

    /// <summary>Validate a 64 bit signed value and converts it to the corresponding data type defined in the configuration.</summary>
    /// <param name="value">Is the value to verify.</param>
    /// <returns>Returns the value converted to the correct data type or 'null' if the value exceeded the permitted limits.</returns>
    public override ValueType ValidateValue(long value)
    {
      // Negative input is rejected before the cast, because casting -1 to UInt64 would give
      // UInt64.MaxValue.
      if (value >= 0)
      {
        UInt64 newValue = (UInt64)value;
        if ((newValue >= this.LowerBound) && (newValue <= this.UpperBound))
        {
          return newValue;
        }
      }

      return null;
    }

    /// <summary>Validate a 64 bit unsigned value and converts it to the corresponding data type defined in the configuration.</summary>
    /// <param name="value">Is the value to verify.</param>
    /// <returns>Returns the value converted to the correct data type or 'null' if the value exceeded the permitted limits.</returns>
    public override ValueType ValidateValue(ulong value)
    {
      if ((value >= this.LowerBound) && (value <= this.UpperBound))
      {
        return value;
      }

      return null;
    }

    /// <summary>Validate a double value and converts it to the corresponding data type defined in the configuration.</summary>
    /// <param name="value">Is the value to verify.</param>
    /// <returns>Returns the value converted to the correct data type or 'null' if the value exceeded the permitted limits.</returns>
    public override ValueType ValidateValue(double value)
    {
      if (Double.IsInfinity(value) || Double.IsNaN(value))
      {
        return null;
      }

      // Whole-number rule as in the signed converter: a value with any fractional part returns
      // null.
      if (Math.Abs(value - Math.Truncate(value)) > Double.Epsilon)
      {
        return null;
      }

      // The UInt64 bounds are compared as doubles, so UInt64.MaxValue rounds to 2^64 at the top of
      // the range.
      if ((value >= this.LowerBound) && (value <= this.UpperBound) && (value < (double)UInt64.MaxValue))
      {
        return (UInt64)value;
      }

      return null;
    }
  }
}

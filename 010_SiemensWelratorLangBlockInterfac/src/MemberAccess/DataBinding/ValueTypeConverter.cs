namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding
{
  using System;
  using System.ComponentModel;
  using System.Globalization;

  using Siemens.Welrator.Lang.BlockInterface.Common;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.PlcLanguages.Common.Types;
  using Siemens.Welrator.PlcLanguages.PLInterface;
  using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

  /// <summary>
  /// Type converter to convert values from or to string to cool network internal values or back.
  /// Converter is used since TypeDescriptor.AddAttributes is used while <see cref="ValueProperty"/> is accessed only.
  /// </summary>
  internal sealed class ValueTypeConverter : StringConverter
  {
    #region Fields

    /// <summary>
    /// Declaration.
    /// </summary>
    private readonly IDeclaration m_Declaration;

    /// <summary>
    /// Operand type of the value.
    /// </summary>
    private readonly TypeClass m_OperandType;

    #endregion Fields

    #region Construction

    /// <summary>
    /// Initializes a new instance of the <see cref="ValueTypeConverter"/> class.
    /// </summary>
    /// <param name="declaration">Declaration.</param>
    /// <param name="operandType">Operand type of the value.</param>
    public ValueTypeConverter(IDeclaration declaration, TypeClass operandType)
    {
      this.m_Declaration = declaration;
      this.m_OperandType = operandType;
    }

    #endregion Construction

    #region Methods

    /// <summary>
    /// Determines whether this converter can convert an object in the given source type to the native type of the converter.
    /// </summary>
    /// <param name="context">Indicates the current context.</param>
    /// <param name="sourceType">Source type to convert from.</param>
    /// <returns>True if the source type can be converted.</returns>
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return IsTypeSupported(sourceType) || base.CanConvertFrom(context, sourceType);
    }

    /// <summary>
    /// Converts the specified value to the converter's native type.
    /// </summary>
    /// <param name="context">Indicates the current context.</param>
    /// <param name="culture">Culture of the conversion.</param>
    /// <param name="value">Value to convert to the converters native type.</param>
    /// <returns>Converted value.</returns>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      // Return strings as is.
      if (value is string)
      {
        return value;
      }

      // Bit-string operands render unsigned integers as hex literals; other operand types fall
      // through to plain decimal text.
      switch (this.m_OperandType)
      {
        case TypeClass.TypeByte:
        case TypeClass.TypeWord:
        case TypeClass.TypeDWord:
        case TypeClass.TypeLWord:
          {
            // This is a bit hacky, but we should display nice numbers for 0:
            if (value is byte)
            {
              byte val = (byte)value;
              // Zero is written without padding, e.g. 0 gives B#16#0 while 10 gives B#16#0A.
              return val != 0 ? string.Format("B#16#{0:X2}", val) : "B#16#0";
            }

            if (value is ushort)
            {
              ushort val = (ushort)value;
              return val != 0 ? string.Format("W#16#{0:X4}", val) : "W#16#0";
            }

            if (value is uint)
            {
              uint val = (uint)value;
              return val != 0 ? string.Format("DW#16#{0:X8}", val) : "DW#16#0";
            }

            if (value is ulong)
            {
              ulong val = (ulong)value;
              // A 64-bit value uses the plain 16# prefix padded to 16 digits, e.g. 255 gives
              // 16#00000000000000FF.
              return val != 0 ? string.Format("16#{0:X16}", val) : "16#0";
            }

            // An unsigned value whose size does not match a handled type is converted as decimal
            // below.
            break;
          }
      }

      // All primitive types can just be converted to string. Char needs special treatment.
      if (value is bool ||
          value is short ||
          value is byte ||
          value is ushort ||
          value is uint ||
          value is ulong ||
          value is int ||
          value is long ||
          value is sbyte)
      {
        return value.ToString();
      }

      if (value is char)
      {
        // A char becomes a quoted literal, e.g. A gives 'A'.
        return '\'' + ((char)value).ToString() + '\'';
      }

      if (value is float || value is double)
      {
        // Invariant culture keeps the decimal point a dot regardless of UI culture.
        string s = value is float ? ((float)value).ToString(CultureInfo.InvariantCulture) : ((double)value).ToString(CultureInfo.InvariantCulture);
        // A trailing .0 marks whole numbers as real literals, e.g. 3 gives 3.0; exponent forms
        // such as 1E+20 are left as they are.
        if (s.IndexOf('.') < 0 && s.IndexOf('E') < 0)
        {
          s += ".0";
        }

        return s;
      }

      return base.ConvertFrom(context, culture, value);
    }

    /// <summary>
    /// Determines whether this converter can convert the object to the given destination type.
    /// </summary>
    /// <param name="context">Indicates the current context.</param>
    /// <param name="destinationType">Type to convert this object to.</param>
    /// <returns>True if the converter can perform the conversion.</returns>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return IsTypeSupported(destinationType) || base.CanConvertTo(context, destinationType);
    }

    /// <summary>
    /// Converts from the converter's native type to the given destination type.
    /// </summary>
    /// <param name="context">Indicates the current context.</param>
    /// <param name="culture">Culture to convert value with.</param>
    /// <param name="value">Value to convert.</param>
    /// <param name="destinationType">Destination type to which value is converted.</param>
    /// <returns>Converted value.</returns>
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == null)
      {
        throw new ArgumentNullException("destinationType");
      }

      if (value is string)
      {
        string strValue = (string)value;

        // If a desired value (e.g. to be a boolean value) is a valid input as string, there is nothing to do.
        if (destinationType == typeof(string))
        {
          return strValue;
        }

        if (destinationType == typeof(bool))
        {
          // We can use "true"/false as well os "1"/"0" for boolean values
          return strValue.Equals("true", StringComparison.InvariantCultureIgnoreCase) || strValue == "1";
        }

        // Parsing uses the declaration and operand type, so the same text can yield different
        // values for different members.
        IInitInfo initInfo = ValueUtilities.InitValue(this.m_Declaration, strValue, this.m_OperandType);
        if (initInfo != null)
        {
          if (initInfo.DataType == TypeClass.TypeString)
          {
            // A one-character string literal such as 'A' is three characters long; index 2 is read
            // here.
            if (destinationType == typeof(char) && initInfo.StringVal.Length == 3)
            {
              return (char)initInfo.StringVal[2];
            }

            // Any other string literal cannot be turned into a non-string destination.
            throw new NotSupportedException("The value " + initInfo.StringVal + " cannot be converted to " + destinationType.Name);
          }

          // Get raw byte array, otherwise might be converted in a wrong endianess.
          if (destinationType == typeof(byte)) return initInfo.ByteValue;
          if (destinationType == typeof(char)) return initInfo.CharValue;
          if (destinationType == typeof(ushort)) return initInfo.WordVal;
          if (destinationType == typeof(short)) return initInfo.S7IntVal;
          if (destinationType == typeof(uint)) return initInfo.DwordVal;
          if (destinationType == typeof(int)) return initInfo.DintVal;
          if (destinationType == typeof(ulong)) return initInfo.Value64;
          // The cast reinterprets the raw 64-bit value.
          if (destinationType == typeof(long)) return (long)initInfo.Value64;
          // The cast reinterprets the byte, e.g. 16#FF gives -1.
          if (destinationType == typeof(sbyte)) return (sbyte)initInfo.ByteValue;
          if (destinationType == typeof(float)) return initInfo.RealVal;
          if (destinationType == typeof(double)) return initInfo.LRealVal;
        }
      }

      // Unparsable text, a null parse result and unlisted destination types go to the
      // StringConverter default.
      return base.ConvertTo(context, culture, value, destinationType);
    }

    /// <summary>
    /// Get if a type (source or destination) is supported by this converter or not.
    /// </summary>
    /// <param name="type">Type to verify.</param>
    /// <returns>True if supported, otherwise false.</returns>
    private static bool IsTypeSupported(Type type)
    {
      if (type == typeof(string)) return true;
      if (type == typeof(bool)) return true;
      if (type == typeof(short)) return true;
      if (type == typeof(byte)) return true;
      if (type == typeof(ushort)) return true;
      if (type == typeof(uint)) return true;
      if (type == typeof(int)) return true;
      if (type == typeof(ulong)) return true;
      if (type == typeof(long)) return true;
      if (type == typeof(sbyte)) return true;
      if (type == typeof(char)) return true;
      if (type == typeof(float)) return true;
      if (type == typeof(double)) return true;

      return false;
    }

    #endregion Methods
  }
}

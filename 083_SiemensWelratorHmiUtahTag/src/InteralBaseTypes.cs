namespace Siemens.Welrator.Hmi.Utah.Tag;

using System;

/// <summary>
/// The InternalBaseType class initializes the members 'PersistObject.Name', 'InternalSetPrototype(true)',
/// 'TypeClass = DataTypeClasses.Internal' and 'AsId = DataTypeConstants.InternalAsId'.
/// </summary>
public abstract class InternalBaseType : HmiDataTypeBase {
    /// <summary>
    /// This public default constructor only initializes the members as mentioned in the class description
    /// </summary>
    public InternalBaseType()
        : base() {
    }

    /// <summary>
    /// This public constructor only initializes the members as mentioned in the class description and
    /// updates the property 'AsTypeId' with 'name'.
    /// </summary>
    /// <param name="name">First characteristic value: the name of the data type.</param>
    public InternalBaseType(string name)
        : base() {
        // The persisted name gets the ".Internal" suffix, while the type id keeps the bare name;
        // for "Int" this gives "Int.Internal" and "Int".
        PersistObject.Name = name + ".Internal";
        asTypeId = name;
        // Every built-in type is marked as a prototype, so PrepareSave-style hooks that skip
        // prototypes also skip these.
        InternalSetPrototype(true);
    }

    /// <summary>
    /// Initialization routine initializing some HmiDataTypeBase members with values valid for an internal
    /// HMI datatype.
    /// </summary>
    public override void DoInitBase() {
        // The base runs first, so the class and id set here replace its values, and subclasses can
        // change them after their own base call.
        base.DoInitBase();
        typeClass = DataTypeClass.Internal;
        asId = DataTypeConstants.InternalAsId;
    }
}

/// <summary>
/// This class represents the internal HMI datatype of StringDataType.
/// </summary>
public class StringDataType : InternalBaseType {
    /// <summary>
    /// This constructor only calls the super constructor with 'String' as argument.
    /// </summary>
    public StringDataType()
        : base("String") {
    }

    /// <summary>
    /// This init method calls the init method of the super class and initializes some
    /// HmiDataTypeBase members.
    /// </summary>
    /// <implements cref="HmiDataTypeBase.DoInitBase()"/>
    public override void DoInitBase() {
        // Must come after the base call so these values replace the ones from the base.
        base.DoInitBase();
        defaultValue = string.Empty;
        // The size is fixed at 255 bytes, not one byte per character of the default.
        byteCount = 255;
        // Code 10 is also used by TextRefDataType, so this code alone does not tell the two types
        // apart.
        internalDataType = 10;
    }
}

/// <summary>
/// This class represents the super class from data types to which one or more bits can be read or written
/// (i.e. Boolean datatype)
/// </summary>
public abstract class NumberBaseType : InternalBaseType {

    /// <summary>
    /// "0" definition
    /// </summary>
    public const string NumberBaseZero = "0";

    /// <summary>
    /// This constructor only calls the super constructor with the represented datatype as argument.
    /// </summary>
    /// <param name="name">characteristic value of the class, i.e. the HMI datatype name.</param>
    public NumberBaseType(string name)
        : base(name) {
    }

    /// <summary>
    /// This init method calls the init method of the super class and writes some HmiDataTypeBase members.
    /// </summary>
    /// <implements cref="HmiDataTypeBase.DoInitBase()"/>
    public override void DoInitBase() {
        // Sets neutral numeric values; each width subclass replaces the size and bit range after
        // its own base call.
        base.DoInitBase();
        defaultValue = NumberBaseType.NumberBaseZero;
        // Byte count and bit count are 0 here; concrete types must set them, as RawDataDataType
        // and BoolDataType do.
        byteCount = 0;
        arrayCount = 1;
        bitCount = 0;
        lowestBitNumber = 0;
        highestBitNumber = 0;
    }
}

/// <summary>
/// This class represents the super class of datatypes to which one byte can be read or written (i.e. byte datatype)
/// and sets the properties of the 1-Byte datatype.
/// </summary>
public abstract class Number8BaseType : NumberBaseType {

    /// <summary>
    /// This constructor only calls the super constructor with the represented datatype as argument.
    /// </summary>
    /// <param name="name">characteristic value of the class, i.e. the HMI datatype name.</param>
    public Number8BaseType(string name)
        : base(name) {
    }

    /// <summary>
    /// This init method calls the init method of the super class and writes some HmiDataTypeBase members.
    /// </summary>
    /// <implements cref="HmiDataTypeBase.DoInitBase()"/>
    public override void DoInitBase() {
        // The bit range is inclusive: bits 0 to 7 give 8 bits, one byte.
        base.DoInitBase();
        byteCount = 1;
        bitCount = 8;
        lowestBitNumber = 0;
        highestBitNumber = 7;
    }
}

/// <summary>
/// This class represents the super class of datatypes to which two bytes can be read or written (i.e. word datatype)
/// and sets the properties of the 2-Byte datatype.
/// </summary>
public abstract class Number16BaseType : NumberBaseType {

    /// <summary>
    /// This constructor only calls the super constructor with the represented datatype as argument.
    /// </summary>
    /// <param name="name">characteristic value of the class, i.e. the HMI datatype name.</param>
    public Number16BaseType(string name)
        : base(name) {
    }

    /// <summary>
    /// This init method calls the init method of the super class and writes some HmiDataTypeBase members.
    /// </summary>
    /// <implements cref="HmiDataTypeBase.DoInitBase()"/>
    public override void DoInitBase() {
        // Bits 0 to 15 inclusive give 16 bits, two bytes.
        base.DoInitBase();
        byteCount = 2;
        bitCount = 16;
        lowestBitNumber = 0;
        highestBitNumber = 15;
        // Only the 16-bit types set this flag; the other widths keep the base value.
        areaPointerValid = true;
    }
}

/// <summary>
/// This class represents the super class of datatypes to which two words can be read or written (i.e. double word datatype)
/// and sets the properties of the 4-Byte datatype.
/// </summary>
public abstract class Number32BaseType : NumberBaseType {

    /// <summary>
    /// This constructor only calls the super constructor with the represented datatype as argument.
    /// </summary>
    /// <param name="name">characteristic value of the class, i.e. the HMI datatype name.</param>
    public Number32BaseType(string name)
        : base(name) {
    }

    /// <summary>
    /// This init method calls the init method of the super class and writes some HmiDataTypeBase members.
    /// </summary>
    /// <implements cref="HmiDataTypeBase.DoInitBase()"/>
    public override void DoInitBase() {
        // Bits 0 to 31 inclusive give 32 bits, four bytes.
        base.DoInitBase();
        byteCount = 4;
        bitCount = 32;
        lowestBitNumber = 0;
        highestBitNumber = 31;
    }
}

/// <summary>
/// This class represents the super class of datatypes to which four words can be read or written
/// (i.e. internal hyper datatype) and sets the properties of the 8-Byte datatype.
/// </summary>
public abstract class Number64BaseType : NumberBaseType {

    /// <summary>
    /// This constructor only calls the super constructor with the represented datatype as argument.
    /// </summary>
    /// <param name="name">characteristic value of the class, i.e. the HMI datatype name.</param>
    public Number64BaseType(string name)
        : base(name) {
    }

    /// <summary>
    /// This init method calls the init method of the super class and writes some HmiDataTypeBase members.
    /// </summary>
    /// <implements cref="HmiDataTypeBase.DoInitBase()"/>
    public override void DoInitBase() {
        // Bits 0 to 63 inclusive give 64 bits, eight bytes.
        base.DoInitBase();
        byteCount = 8;
        bitCount = 64;
        lowestBitNumber = 0;
        highestBitNumber = 63;
    }
}

/// <summary>
/// This class represents the boolean internal HMI datatype, calls the super constructor with 'Bool' as argument,
/// and sets the default values of the datatype.
/// </summary>
public class BoolDataType : NumberBaseType {

    /// <summary>
    /// This constructor only calls the super constructor with 'Bool' as argument.
    /// </summary>
    public BoolDataType()
        : base("Bool") {
    }

    /// <summary>
    /// This init method calls the init method of the super class and initializes some HmiDataTypeBase members.
    /// </summary>
    /// <implements cref="HmiDataTypeBase.DoInitBase()"/>
    public override void DoInitBase() {
        // Bool takes its default from NumberBaseType and then sets every size field again, so it
        // does not depend on the width classes.
        base.DoInitBase();
        defaultValue = Convert.ToString(0);
        defaultLimitLow = Convert.ToString(0);
        // The limits are 0 and 1, stored as strings like all limits.
        defaultLimitHigh = Convert.ToString(1);
        // A byte count of 0 with a bit count of 1 marks a value smaller than one byte.
        byteCount = 0;
        internalDataType = 1;
        arrayCount = 1;
        bitCount = 1;
        lowestBitNumber = 0;
        // As in the width classes, the highest bit number is bit count minus one.
        highestBitNumber = 0;
    }
}

/// <summary>
/// This class represents the char internal HMI datatype, calls the super constructor with 'Char' as argument,
/// and sets the default values of the datatype.
/// </summary>
public class CharDataType : Number8BaseType {

    /// <summary>
    /// This constructor only calls the super constructor with 'Char' as argument.
    /// </summary>
    public CharDataType()
        : base("Char") {
    }

    /// <summary>
    /// This init method calls the init method of the super class and initializes some HmiDataTypeBase members.
    /// </summary>
    /// <implements cref="HmiDataTypeBase.DoInitBase()"/>
    public override void DoInitBase() {
        base.DoInitBase();
        // The sbyte cast yields "-128" and "127", which is the range of a signed 8-bit value.
        defaultLimitLow = ((sbyte)(-128)).ToString();
        defaultLimitHigh = ((sbyte)(127)).ToString();
        isSigned = true;
        internalDataType = 2;
    }

}

/// <summary>
/// This class represents the byte internal HMI datatype, calls the super constructor with 'Byte' as argument,
/// and sets the default values of the datatype.
/// </summary>
public class ByteDataType : Number8BaseType {

    /// <summary>
    /// This constructor only calls the super constructor with 'Byte' as argument.
    /// </summary>
    public ByteDataType()
        : base("Byte") {
    }

    /// <summary>
    /// This init method calls the init method of the super class and initializes some HmiDataTypeBase members.
    /// </summary>
    /// <implements cref="HmiDataTypeBase.DoInitBase()"/>
    public override void DoInitBase() {
        base.DoInitBase();
        // The range 0 to 255 is the full unsigned 8-bit range; isSigned keeps its base value.
        defaultLimitLow = ((byte)(0)).ToString();
        defaultLimitHigh = ((byte)(255)).ToString();
        internalDataType = 3;
    }

}

/// <summary>
/// This class represents the signed integer internal HMI datatype, calls the super constructor with 'Int' as argument,
/// and sets the default values of the datatype.
/// </summary>
public class IntDataType : Number16BaseType {

    /// <summary>
    /// This constructor only calls the super constructor with 'Int' as argument.
    /// </summary>
    public IntDataType()
        : base("Int") {
    }

    /// <summary>
    /// This init method calls the init method of the super class and initializes some HmiDataTypeBase members.
    /// </summary>
    /// <implements cref="HmiDataTypeBase.DoInitBase()"/>
    public override void DoInitBase() {
        base.DoInitBase();
        // -32768 to 32767 is the signed 16-bit range, which fits the two bytes set by
        // Number16BaseType.
        defaultLimitLow = ((short)(-32768)).ToString();
        defaultLimitHigh = ((short)(32767)).ToString();
        isSigned = true;
        internalDataType = 4;
    }

}

/// <summary>
/// This class represents the unsigned integer internal HMI datatype, calls the super constructor with 'UInt'
/// as argument, and sets the default values of the datatype.
/// </summary>
public class UIntDataType : Number16BaseType {

    /// <summary>
    /// This constructor only calls the super constructor with 'UInt' as argument.
    /// </summary>
    public UIntDataType()
        : base("UInt") {
    }

    /// <summary>
    /// This init method calls the init method of the super class and initializes some HmiDataTypeBase members.
    /// </summary>
    /// <implements cref="HmiDataTypeBase.DoInitBase()"/>
    public override void DoInitBase() {
        base.DoInitBase();
        // 0 to 65535 is the unsigned 16-bit range.
        defaultLimitLow = ((ushort)(0)).ToString();
        defaultLimitHigh = ((ushort)(65535)).ToString();
        internalDataType = 5;
    }

}

/// <summary>
/// This class represents the signed long internal HMI datatype, calls the super constructor with 'Long' as
/// argument, and sets the default values of the datatype.
/// </summary>
public class LongDataType : Number32BaseType {

    /// <summary>
    /// This constructor only calls the super constructor with 'Long' as argument.
    /// </summary>
    public LongDataType()
        : base("Long") {
    }

    /// <summary>
    /// This init method calls the init method of the super class and initializes some HmiDataTypeBase members.
    /// </summary>
    /// <implements cref="HmiDataTypeBase.DoInitBase()"/>
    public override void DoInitBase() {
        base.DoInitBase();
        // Long is a 4-byte type, so its limits are those of a 32-bit int, not a 64-bit long.
        defaultLimitLow = int.MinValue.ToString();
        defaultLimitHigh = int.MaxValue.ToString();
        isSigned = true;
        internalDataType = 6;
    }

}

/// <summary>
/// This class represents the unsigned long internal HMI datatype, calls the super constructor with 'ULong'
/// as argument, and sets the default values of the datatype.
/// </summary>
public class ULongDataType : Number32BaseType {

    /// <summary>
    /// This constructor only calls the super constructor with 'ULong' as argument.
    /// </summary>
    public ULongDataType()
        : base("ULong") {
    }

    /// <summary>
    /// This init method calls the init method of the super class and initializes some HmiDataTypeBase members.
    /// </summary>
    /// <implements cref="HmiDataTypeBase.DoInitBase()"/>
    public override void DoInitBase() {
        base.DoInitBase();
        // 0 to 4294967295 is the unsigned 32-bit range.
        defaultLimitLow = ((uint)0).ToString();
        defaultLimitHigh = uint.MaxValue.ToString();
        internalDataType = 7;
    }

}

/// <summary>
/// This class represents the signed internal HMI datatype, calls the super constructor with 'Int64' as
/// argument, and sets the default values of the datatype.
/// </summary>
public class HyperDataType : Number64BaseType {

    /// <summary>
    /// This constructor only calls the super constructor with 'Int64' as argument.
    /// </summary>
    public HyperDataType()
        : base("Int64") {
    }

    /// <summary>
    /// This init method calls the init method of the super class and initializes some HmiDataTypeBase members.
    /// </summary>
    /// <implements cref="HmiDataTypeBase.DoInitBase()"/>
    public override void DoInitBase() {
        base.DoInitBase();
        // The limits are those of a 64-bit long, matching the 8 bytes set by Number64BaseType.
        isSigned = true;
        defaultLimitLow = long.MinValue.ToString();
        defaultLimitHigh = long.MaxValue.ToString();
        internalDataType = 20;
    }

}

/// <summary>
/// This class represents the unsigned internal HMI datatype, calls the super constructor with 'UInt64' as 
/// argument, and sets the default values of the datatype.
/// </summary>
public class UHyperDataType : Number64BaseType {

    /// <summary>
    /// This constructor only calls the super constructor with 'UInt64' as argument.
    /// </summary>
    public UHyperDataType()
        : base("UInt64") {
    }

    /// <summary>
    /// This init method calls the init method of the super class and initializes some HmiDataTypeBase members.
    /// </summary>
    /// <implements cref="HmiDataTypeBase.DoInitBase()"/>
    public override void DoInitBase() {
        base.DoInitBase();
        // 0 to 18446744073709551615 is the unsigned 64-bit range.
        defaultLimitLow = ((ulong)0).ToString();
        defaultLimitHigh = ulong.MaxValue.ToString();
        internalDataType = 21;
    }

}

/// <summary>
/// This is the base class of all IEEE HMI datatypes.
/// </summary>
public abstract class IEEEBaseType : InternalBaseType {

    /// <summary>
    /// "0.0" definition
    /// </summary>
    public const string IEEEBaseZero = "0.0";

    /// <summary>
    /// The constructor calls the super constructor with the specific name as argument.
    /// </summary>
    /// <param name="name">The name of the HMI datatype.</param>
    public IEEEBaseType(string name)
        : base(name) {
    }

    /// <summary>
    /// This init method calls the init method of the super class and initializes some HmiDataTypeBase members.
    /// </summary>
    /// <implements cref="HmiDataTypeBase.DoInitBase()"/>
    public override void DoInitBase() {
        // Size and bit range are not set here; each floating-point subclass sets them itself.
        base.DoInitBase();
        defaultValue = IEEEBaseType.IEEEBaseZero;
        arrayCount = 1;
        isSigned = true;
    }
}

/// <summary>
/// This is the class representing the HMI float data type.
/// </summary>
public class FloatDataType : IEEEBaseType {

    /// <summary>
    /// The constructor calls the super constructor with 'Float' as argument.
    /// </summary>
    public FloatDataType()
        : base("Float") {
    }

    /// <summary>
    /// This init method calls the init method of the super class and initializes some HmiDataTypeBase members.
    /// </summary>
    /// <implements cref="HmiDataTypeBase.DoInitBase()"/>
    public override void DoInitBase() {
        base.DoInitBase();
        // The "R" format with the invariant culture gives text that parses back to the same value
        // on every machine locale.
        defaultLimitLow = float.MinValue.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
        defaultLimitHigh = float.MaxValue.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
        // Float is 4 bytes with bits 0 to 31.
        byteCount = 4;
        internalDataType = 8;
        bitCount = 32;
        lowestBitNumber = 0;
        highestBitNumber = 31;
    }
}

/// <summary>
/// This is the class representing the HMI double data type.
/// </summary>
public class DoubleDataType : IEEEBaseType {

    /// <summary>
    /// The constructor calls the super constructor with 'Double' as argument.
    /// </summary>
    public DoubleDataType()
        : base("Double") {
    }

    /// <summary>
    /// This init method calls the init method of the super class and initializes some HmiDataTypeBase members.
    /// </summary>
    /// <implements cref="HmiDataTypeBase.DoInitBase()"/>
    public override void DoInitBase() {
        base.DoInitBase();
        // The "R" format with the invariant culture keeps the limit readable regardless of locale.
        defaultLimitLow = double.MinValue.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
        defaultLimitHigh = double.MaxValue.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
        byteCount = 8;
        internalDataType = 9;
        bitCount = 64;
        lowestBitNumber = 0;
        highestBitNumber = 63;
    }
}

/// <summary>
/// This class is an abstract class which represents the super class of all HMI date time
/// data types, such as Time and DateTime.
/// </summary>
public abstract class DateTimeBaseType : InternalBaseType {

    /// <summary>
    /// "0" definition
    /// </summary>
    public const string DateTimeBaseZero = "0";

    /// <summary>
    /// This constructor only calls the super constructor with the represented datatype as argument.
    /// </summary>
    /// <param name="name">The name of the data type, i.e. 'Time'.</param> 
    public DateTimeBaseType(string name)
        : base(name) {
    }

    /// <summary>
    /// This init method calls the init method of the super class and initializes some HmiDataTypeBase members.
    /// </summary>
    /// <implements cref="HmiDataTypeBase.DoInitBase()"/>
    public override void DoInitBase() {
        // Every date type starts with the default "0" and is marked signed; subclasses change the
        // sign and size as needed.
        base.DoInitBase();
        defaultValue = DateTimeBaseType.DateTimeBaseZero;
        arrayCount = 1;
        isSigned = true;
    }
}

/// <summary>
/// This is the class representing the Date datatype in the HMI.
/// </summary>
public class DateDataType : DateTimeBaseType {

    /// <summary>
    /// The constructor calls the super constructor with 'Date' as argument.
    /// </summary>
    public DateDataType()
        : base("Date") {
    }

    /// <summary>
    /// This init method calls the init method of the super class and initializes some HmiDataTypeBase members.
    /// </summary>
    /// <implements cref="HmiDataTypeBase.DoInitBase()"/>
    public override void DoInitBase() {
        // Date uses the same range and code 5 as UInt, a 2-byte unsigned value, so it clears the
        // signed flag from the base.
        base.DoInitBase();
        defaultLimitLow = ((ushort)(0)).ToString();
        defaultLimitHigh = ((ushort)(65535)).ToString();
        byteCount = 2;
        internalDataType = 5;
        isSigned = false;
        bitCount = 16;
        lowestBitNumber = 0;
        highestBitNumber = 15;
    }
}

/// <summary>
/// This is the class representing the Time datatype in the HMI.
/// </summary>
public class TimeDataType : DateTimeBaseType {

    /// <summary>
    /// The constructor calls the super constructor with 'Time' as argument.
    /// </summary>
    public TimeDataType()
        : base("Time") {
    }

    /// <summary>
    /// This init method calls the init method of the super class and initializes some HmiDataTypeBase members.
    /// </summary>
    /// <implements cref="HmiDataTypeBase.DoInitBase()"/>
    public override void DoInitBase() {
        // Time uses the same range and code 6 as Long, a signed 4-byte value.
        base.DoInitBase();
        defaultLimitLow = int.MinValue.ToString();
        defaultLimitHigh = int.MaxValue.ToString();
        byteCount = 4;
        internalDataType = 6;
        isSigned = true;
        bitCount = 32;
        lowestBitNumber = 0;
        highestBitNumber = 31;
    }
}

/// <summary>
/// This is the class representing the DateTime datatype in the HMI, calls the super constructor with 'DateTime' as
/// argument, and sets the default values of the datatype.
/// </summary>
public class DateTimeDataType : DateTimeBaseType {

    /// <summary>
    /// This constructor only calls the super constructor with 'DateTime' as argument.
    /// </summary>
    public DateTimeDataType()
        : base("DateTime") {
    }

    /// <summary>
    /// This init method calls the init method of the super class and initializes some HmiDataTypeBase members.
    /// </summary>
    /// <implements cref="HmiDataTypeBase.DoInitBase()"/>
    public override void DoInitBase() {
        // DateTime is an unsigned 8-byte value with the full ulong range, and it clears the signed
        // flag from the base.
        base.DoInitBase();
        defaultLimitLow = ((ulong)0).ToString();
        defaultLimitHigh = ulong.MaxValue.ToString();
        byteCount = 8;
        internalDataType = 25;
        isSigned = false;
        bitCount = 64;
        lowestBitNumber = 0;
        highestBitNumber = 63;
    }
}

/// <summary>
/// This class represents the raw internal HMI datatype, calls the super constructor with 'Raw Data' as
/// argument, and sets the default values of the datatype.
/// </summary>
public class RawDataDataType : NumberBaseType {

    /// <summary>
    /// This constructor only calls the super constructor with 'Raw Data' as argument.
    /// </summary>
    public RawDataDataType()
        : base("Raw Data") {
    }

    /// <summary>
    /// This init method calls the init method of the super class and initializes some HmiDataTypeBase members.
    /// </summary>
    /// <implements cref="HmiDataTypeBase.DoInitBase()"/>
    public override void DoInitBase() {
        // Raw data is one byte wide with bits 0 to 7. The fields set again here repeat the base
        // values.
        base.DoInitBase();
        defaultValue = NumberBaseType.NumberBaseZero;
        byteCount = 1;
        internalDataType = 12;
        arrayCount = 1;
        bitCount = 8;
        lowestBitNumber = 0;
        highestBitNumber = 7;
    }

}

/// <summary>
/// A built-in type named "Text Reference" with an empty string as its default value.
/// </summary>
public class TextRefDataType : InternalBaseType {

    /// <summary>
    /// The type id is "Text Reference" and the persisted name is "Text Reference.Internal".
    /// </summary>
    public TextRefDataType()
        : base("Text Reference") {
    }

    /// <summary>
    /// It runs after the InternalBaseType init, so the class and id are set before these fields.
    /// </summary>
    public override void DoInitBase() {
        base.DoInitBase();
        defaultValue = string.Empty;
        // Shares code 10 with StringDataType, but takes 1 byte instead of 255.
        byteCount = 1;
        internalDataType = 10;
    }

}

/*
 * Translates type identifiers between the TypeClass enumeration of the type system and the
 * PlusType enumeration of the MC7plus code generator, and reports the bit size of a PlusType. Both
 * directions are plain switch statements with one return per case, so no state is shared and no
 * call order matters. The two mappings are not exact inverses: some pairs of TypeClass values
 * collapse onto one PlusType, and the reverse switch picks just one of them. A round trip from
 * TypeClass to PlusType and back can therefore yield a different TypeClass than the one it started
 * from. Any value without a case ends in an ArgumentOutOfRangeException rather than a fallback.
 */
namespace Siemens.Welrator.PlcLanguages.MC7plus
{
  using System;
  using System.Diagnostics.CodeAnalysis;

  using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

  /// <summary>
  /// Holds extension methods on the two enumerations, so callers can write type.ToPlusType() or
  /// plusType.FromPlusType() directly.
  /// </summary>
  public static class Mc7PlusExtensions
  {
    /// <summary>
    /// Convert a <see cref="TypeClass"/> into a <see cref="PlusType"/>.
    /// </summary>
    /// <param name="type">The <see cref="TypeClass"/> to map.</param>
    /// <returns>The resulting <see cref="PlusType"/>.</returns>
    public static PlusType ToPlusType(this TypeClass type)
    {
      // Each case returns at once, so no case can fall through into another; a new TypeClass
      // member needs its own case here or it reaches the default and throws.
      switch (type)
      {
        // basic types
        case TypeClass.Int: return PlusType.Int;
        // DInt and DINT both map to PlusType.DInt, and FromPlusType sends that back to DInt only,
        // so DINT does not survive a round trip.
        case TypeClass.DInt:
        case TypeClass.DINT: return PlusType.DInt;
        case TypeClass.Time: return PlusType.Time;
        case TypeClass.TimeOfDay: return PlusType.Tod;
        case TypeClass.Int64: return PlusType.LInt;
        case TypeClass.Date: return PlusType.Date;
        case TypeClass.DateTime: return PlusType.DateTime;
        case TypeClass.DateTimeDtl: return PlusType.DateTimeDtl;
        case TypeClass.DateTimeLtz: return PlusType.DateTimeLtz;
        case TypeClass.Real: return PlusType.Real;
        case TypeClass.String: return PlusType.Dword;
        case TypeClass.Pointer: return PlusType.Pointer;
        case TypeClass.Bool: return PlusType.Bool;
        case TypeClass.Byte: return PlusType.USInt;
        case TypeClass.Float64: return PlusType.LReal;
        case TypeClass.Char: return PlusType.SChar;
        case TypeClass.WChar: return PlusType.WChar;
        // Word and UInt both become PlusType.UInt; the reverse switch turns PlusType.UInt into
        // Word, so TypeClass.UInt comes back as Word.
        case TypeClass.Word:
        case TypeClass.UInt: return PlusType.UInt;
        case TypeClass.DWord: return PlusType.UDInt;
        // LWord and UInt64 both become PlusType.ULInt; the reverse switch turns PlusType.ULInt
        // into UInt64, so LWord comes back as UInt64.
        case TypeClass.LWord:
        case TypeClass.UInt64: return PlusType.ULInt;
        case TypeClass.BlkAny: return PlusType.BlockAny;
        case TypeClass.ErrorStruct: return PlusType.ErrorStruct;
        case TypeClass.Pbool: return PlusType.Pbool;
        case TypeClass.PString: return PlusType.Pstring;
        case TypeClass.PInt: return PlusType.Pint;
        case TypeClass.PDInt: return PlusType.PDInt;
        case TypeClass.PChar: return PlusType.PChar;
        case TypeClass.PWChar: return PlusType.PWChar;
        case TypeClass.IecTimer: return PlusType.Timer;
        case TypeClass.ARef: return PlusType.ARef;
        case TypeClass.BlockFC: return PlusType.BlockFc;
        case TypeClass.BlockFB: return PlusType.BlockFb;
        case TypeClass.DecaString: return PlusType.DecaString;
        case TypeClass.WString: return PlusType.WString;
        case TypeClass.Variant: return PlusType.Variant;
        case TypeClass.Any: return PlusType.Any;
        case TypeClass.NumericLiteral: return PlusType.NumericLiteral;
        case TypeClass.S5Time: return PlusType.S5Time;
        case TypeClass.CPP2SharedPtr: return PlusType.CPP2SharedPtr;
        case TypeClass.CPP2UniquePtr: return PlusType.CPP2UniquePtr;
        case TypeClass.CPP2WeakPtr: return PlusType.CPP2WeakPtr;
        case TypeClass.CPP2Ref: return PlusType.Cpp2Ref;
        case TypeClass.TimeS5: return PlusType.TimeS5;
        case TypeClass.PDecaString: return PlusType.PDecaString;
        case TypeClass.PWString: return PlusType.PWString;
        case TypeClass.POINTER: return PlusType.POINTER;
        case TypeClass.NREF: return PlusType.NREF;
        case TypeClass.Void: return PlusType.VOID;
        case TypeClass.SmartRef: return Lang.CodeGenPlus.DOLExternal.MC7plus.PlusType.SmartRef;

        // Unmapped values are reported by throwing, never by returning a default PlusType, so
        // callers get an exception instead of a silently wrong type.
        default: throw new ArgumentOutOfRangeException(string.Format("TypeClass: '{0}' could not be mapped to PlusType.", type));
      }
    }

    /// <summary>
    /// Convert a <see cref="PlusType"/> into a <see cref="TypeClass"/>.
    /// </summary>
    /// <param name="type">The <see cref="PlusType"/> to map.</param>
    /// <returns>The resulting <see cref="TypeClass"/>.</returns>
    public static TypeClass FromPlusType(this PlusType type)
    {
      // Each PlusType case returns one TypeClass, and where ToPlusType folds several TypeClass
      // values together, only one of them is chosen here.
      switch (type)
      {
        case PlusType.VOID: return TypeClass.Void;
        case PlusType.ErrorStruct: return TypeClass.ErrorStruct;
        // USInt maps to Byte, the unsigned widths here pair USInt with Byte, UInt with Word, UDInt
        // with DWord and ULInt with UInt64.
        case PlusType.USInt: return TypeClass.Byte;
        case PlusType.UInt: return TypeClass.Word;
        case PlusType.UDInt: return TypeClass.DWord;
        case PlusType.ULInt: return TypeClass.UInt64;
        case PlusType.Bool: return TypeClass.Bool;
        case PlusType.Int: return TypeClass.Int;
        // PlusType.DInt goes back to the DInt spelling, not DINT, which keeps the reverse mapping
        // single-valued.
        case PlusType.DInt: return TypeClass.DInt;
        case PlusType.LInt: return TypeClass.Int64;
        case PlusType.Real: return TypeClass.Real;
        case PlusType.LReal: return TypeClass.Float64;
        case PlusType.Pbool: return TypeClass.Pbool;
        case PlusType.Pint: return TypeClass.PInt;
        case PlusType.PDInt: return TypeClass.PDInt;
        case PlusType.Time: return TypeClass.Time;
        case PlusType.S5Time: return TypeClass.S5Time;
        case PlusType.TimeS5: return TypeClass.TimeS5;
        case PlusType.Date: return TypeClass.Date;
        case PlusType.Tod: return TypeClass.TimeOfDay;
        case PlusType.SChar: return TypeClass.Char;
        case PlusType.WChar: return TypeClass.WChar;
        case PlusType.DecaString: return TypeClass.DecaString;
        case PlusType.Pstring: return TypeClass.PString;
        case PlusType.PChar: return TypeClass.PChar;
        case PlusType.PWChar: return TypeClass.PWChar;
        case PlusType.PDecaString: return TypeClass.PDecaString;
        case PlusType.PWString: return TypeClass.PWString;
        case PlusType.WString: return TypeClass.WString;
        case PlusType.BlockFb: return TypeClass.BlockFB;
        case PlusType.BlockFc: return TypeClass.BlockFC;
        case PlusType.Dword: return TypeClass.String;
        case PlusType.Timer: return TypeClass.IecTimer;
        case PlusType.ARef: return TypeClass.ARef;
        case PlusType.Variant: return TypeClass.Variant;
        case PlusType.Pointer: return TypeClass.Pointer;
        case PlusType.Any: return TypeClass.Any;
        case PlusType.POINTER: return TypeClass.POINTER;
        case PlusType.NumericLiteral: return TypeClass.NumericLiteral;
        case PlusType.NREF: return TypeClass.NREF;
        case PlusType.CPP2SharedPtr: return TypeClass.CPP2SharedPtr;
        case PlusType.CPP2WeakPtr: return TypeClass.CPP2WeakPtr;
        case PlusType.Cpp2Ref: return TypeClass.CPP2Ref;
        case PlusType.CPP2UniquePtr: return TypeClass.CPP2UniquePtr;
        case PlusType.DateTime: return TypeClass.DateTime;
        case PlusType.DateTimeDtl: return TypeClass.DateTimeDtl;
        case PlusType.DateTimeLtz: return TypeClass.DateTimeLtz;
        // As in ToPlusType, any PlusType without a case throws here rather than returning a
        // default TypeClass.
        default: throw new ArgumentOutOfRangeException(string.Format("PlusType: '{0}' could not be mapped to PlusType.", type));
      }
    }

    /// <summary>
    /// Convert a <see cref="PlusType"/> into its bitsize as a <see cref="uint"/>.
    /// </summary>
    /// <param name="type">The <see cref="PlusType"/> to convert.</param>
    /// <returns>The bitsize as a <see cref="uint"/>.</returns>
    public static uint TypeToBitsize(this PlusType type)
    {
      // The result, and any exception for a type without a known size, come entirely from
      // PlusTypeExtensions.TypeToBitsize; this method only makes that call available alongside the
      // other mappings in this class.
      return PlusTypeExtensions.TypeToBitsize(type);
    }
  }
}

/*
 * Maps each PlusType value to a width in bits with one switch statement. Five values return 0
 * (Void, Struct, NullPointer, DATE_AND_TIME and Undefined), so a result of 0 does not by itself
 * mean a value is invalid; only unlisted values throw.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

namespace Siemens.Welrator.PlcLanguages.MC7plus
{
  /// <summary>
  /// Provides different conversions and transformations for the enumeration type PlusType.
  /// </summary>
  public static class PlusTypeExtensions
  {
    /// <summary>
    /// Converts a given value of the enumeration type PlusType into the corresponding value
    /// in bit size using a mapping table.
    /// </summary>
    /// <returns>The corresponding enumeration value in bit size.</returns>
    /// <exception cref="ArgumentOutOfRangeException">If the given value is not an enumeration in
    ///                                               the type of PlusType.</exception>
    public static uint TypeToBitsize(PlusType plusType)
    {
      // Results are in bits, not bytes, so a caller needing bytes divides by 8, e.g. TP_DTL gives
      // 96 bits, which is 12 bytes.
      switch (plusType)
      {
      case PlusType.TP_Void:
          return 0;     // Only a place holder.
      case PlusType.TP_Byte:
          return 8;
      case PlusType.TP_Word:
          return 16;
      case PlusType.TP_DWord:
          return 32;
      case PlusType.TP_LWord:
          return 64;
      // Signed and unsigned integers share the widths of the bit-string types: SInt and USInt give
      // 8 like Byte, and LInt and ULInt give 64 like LWord.
      case PlusType.TP_USInt:
          return 8;
      case PlusType.TP_UInt:
          return 16;
      case PlusType.TP_UDInt:
          return 32;
      case PlusType.TP_ULInt:
          return 64;
      case PlusType.TP_SInt:
          return 8;
      case PlusType.TP_Int:
          return 16;
      case PlusType.TP_DInt:
          return 32;
      case PlusType.TP_LInt:
          return 64;
      case PlusType.TP_BCD:
          return 8;
      case PlusType.TP_BCD4:
          return 16;
      case PlusType.TP_BCD8:
          return 32;
      case PlusType.TP_BCD16:
          return 64;
      // Bool is the only 1-bit type here, while SIMATIC_BOOL occupies a full 8 bits.
      case PlusType.TP_Bool:
          return 1;
      case PlusType.TP_SIMATIC_BOOL:
          return 8;
      case PlusType.TP_Real:
          return 32;
      case PlusType.TP_LReal:
          return 64;
      case PlusType.TP_DATE:
          return 16;
      case PlusType.TP_TIMEOFDAY:
          return 32;
      case PlusType.TP_Pointer:
          return 48;
      case PlusType.TP_ANY:
          return 80;
      case PlusType.TP_Char:
          return 8;
      case PlusType.TP_WChar:
          return 16;
      // String and WString get fixed sizes of 2048 and 4096 bits (256 and 512 bytes), because only
      // the type is passed in and no declared length; S7STRING and S7WSTRING below return just 16.
      case PlusType.TP_String:
          return 2048;
      case PlusType.TP_WString:
          return 4096;
      case PlusType.TP_TIME:
          return 32;
      case PlusType.TP_S5Time:
          return 16;
      case PlusType.TP_TIME_SIMATIC:
          return 16;
      // TP_POINTER gives 32 while TP_Pointer above gives 48; they are separate members that differ
      // only in letter case.
      case PlusType.TP_POINTER:
          return 32;
      case PlusType.TP_BlkAny:
          return 32;
      case PlusType.TP_BRIVOBEX_ARRAY:
          return 32;
      case PlusType.TP_LTIME:
          return 64;
      case PlusType.TP_LTIMEOFDAY:
          return 64;
      case PlusType.TP_BlockNumber:
          return 16;
      case PlusType.TP_DT:
          return 64;
      case PlusType.TP_DTL:
          return 96;
      case PlusType.TP_HW_ANY:
          return 16;
      case PlusType.TP_Variant:
          return 128;
      case PlusType.TP_ANY_POINTER:
          return 224;
      // Each Vec3 type is three times its element width, e.g. Vec3Word is 3 × 16 = 48 and Vec3LInt
      // is 3 × 64 = 192.
      case PlusType.TP_Vec3Byte:
          return 24;
      case PlusType.TP_Vec3Word:
          return 48;
      case PlusType.TP_Vec3DWord:
          return 96;
      case PlusType.TP_Vec3LWord:
          return 192;
      case PlusType.TP_Vec3SInt:
          return 24;
      case PlusType.TP_Vec3Int:
          return 48;
      case PlusType.TP_Vec3DInt:
          return 96;
      case PlusType.TP_Vec3LInt:
          return 192;
      case PlusType.TP_S7STRING:
          return 16;
      case PlusType.TP_S7WSTRING:
          return 16;
      case PlusType.TP_Struct:
          return 0;   // Must be calculated by the sub members.
      case PlusType.TP_VARIANT_POINTER:
          return 224;
      // NullPointer and DATE_AND_TIME return 0, whereas TP_DT above returns 64.
      case PlusType.TP_NullPointer:
          return 0;
      case PlusType.TP_DATE_AND_TIME:
          return 0;
      // These hardware, OB, event, connection and port types fall through to one shared result of
      // 16; TP_HW_ANY also returns 16 but has its own case.
      case PlusType.TP_HW_IO:
      case PlusType.TP_HW_DEVICE:
      case PlusType.TP_HW_SUBMODULE:
      case PlusType.TP_HW_INTERFACE:
      case PlusType.TP_HW_HSC:
      case PlusType.TP_HW_PWM:
      case PlusType.TP_HW_PTO:
      case PlusType.TP_OB_ANY:
      case PlusType.TP_OB_CYCLIC:
      case PlusType.TP_OB_DELAY:
      case PlusType.TP_EVENT_ANY:
      case PlusType.TP_CONN_ANY:
      case PlusType.TP_PORT:
          return 16;
      // Undefined maps to 0 instead of throwing, so only values missing from this switch reach the
      // default branch.
      case PlusType.TP_Undefined:
          return 0;
      default:
          // The exception carries the offending value as its actual value and no custom message.
          throw new ArgumentOutOfRangeException(nameof(plusType), plusType, null);
      }
    }
  }
}

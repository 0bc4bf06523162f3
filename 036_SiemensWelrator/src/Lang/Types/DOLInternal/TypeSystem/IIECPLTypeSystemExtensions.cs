/*
 * Extension methods that translate a TypeClass into a storage Location, an OperandWidth and a bit
 * size, and translate between widths and bit sizes. Every method that takes a TypeClass first
 * passes it through HWOperandTypeMapping.HWTypeToBaseType, so the switches only list base types.
 * WidthToBitsize and BitsizeToWidth are exact inverses over the seven widths from Bit to Pointer.
 * GetTypeBitsize combines the fixed bit-size table with a per-type widest-member mapping that is
 * loaded once into a static field and then shared by every caller. Unknown input yields Undefined,
 * UNKNOWN or 0, except in MapOperandTypeToLocation, which throws.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
  /// <summary>
  /// Methods to handle conversion between types,
  /// bitsize and operandwidth.
  /// </summary>
  public static class IIECPLTypeSystemExtensions
  {
    #region bitsize / width / type conversions
    /// <summary>
    /// Mapping from TypeClass to Location
    /// </summary>
    /// <param name="ot">The Type</param>
    /// <returns>Correct Location</returns>
    /// <exception cref="ArgumentException">Thrown when mapping can not be done</exception>
    public static Location MapOperandTypeToLocation( this TypeClass ot )
    {
      // The type is normalized to its base type before matching, and the exception message shows
      // the type as given. Types with no case throw ArgumentException, including several that
      // TypeToWidth does handle, such as BBOOL, DT, DB_ANY and BLOCK_OB.
      switch( HWOperandTypeMapping.HWTypeToBaseType( ot ) )
      {
        case TypeClass.BOOL:
          return Location.Out;
        case TypeClass.BYTE:
        case TypeClass.CHAR:
        case TypeClass.USINT:
        case TypeClass.SINT:
        case TypeClass.BCD8:
          return Location.Mem;
        case TypeClass.WORD:
        case TypeClass.INT:
        case TypeClass.DATE:
        case TypeClass.S5TIME:
        case TypeClass.S5COUNT:
        case TypeClass.BLOCK_FB:
        case TypeClass.BLOCK_FC:
        case TypeClass.BLOCK_DB:
        case TypeClass.BLOCK_SDB:
        case TypeClass.COUNTER:
        case TypeClass.TIMER:
        case TypeClass.BLOCK_SFB:
        case TypeClass.BLOCK_SFC:
        case TypeClass.UINT:
        case TypeClass.BCD16:
        case TypeClass.WCHAR:
          return Location.DBC;
        // REAL is not in this 32-bit group. It shares DBX with LREAL below, although TypeToWidth
        // puts REAL in Dword and LREAL in Qword.
        case TypeClass.DWORD:
        case TypeClass.DINT:
        case TypeClass.TOD:
        case TypeClass.TIME:
        case TypeClass.UDINT:
        case TypeClass.BCD32:
        case TypeClass.AREF:
          return Location.DBW;
        case TypeClass.ULINT:
        case TypeClass.LINT:
        case TypeClass.LWORD:
        case TypeClass.BCD64:
        case TypeClass.LTIME:
        case TypeClass.LTOD:
        case TypeClass.LDT:
          return Location.DBD;
        case TypeClass.REAL:
        case TypeClass.LREAL:
          return Location.DBX;
        case TypeClass.POINTER:
          return Location.In;
        default:
          throw new ArgumentException( $"failed to handle OperandType={ ot.ToString() }" );
      }
    }
    
    /// <summary>
    /// For each type the according operandwidth is determinded.
    /// </summary>
    /// <param name="type">Type to convert</param>
    /// <returns>OperandWidth</returns>
    public static OperandWidth TypeToWidth( this TypeClass type )
    {
      // Unlike MapOperandTypeToLocation, this method never throws: a type with no case returns
      // OperandWidth.Undefined.
      switch( HWOperandTypeMapping.HWTypeToBaseType( type ) )
      {
        case TypeClass.BOOL:
          return OperandWidth.Bit;
        case TypeClass.BYTE:
        case TypeClass.CHAR:
        case TypeClass.BBOOL:
        case TypeClass.USINT:
        case TypeClass.SINT:
        case TypeClass.BCD8:
          return OperandWidth.Byte;
        case TypeClass.WORD:
        case TypeClass.INT:
        case TypeClass.DATE:
        case TypeClass.S5TIME:
        case TypeClass.S5COUNT:
        case TypeClass.COUNTER:
        case TypeClass.TIMER:
        case TypeClass.UINT:
        case TypeClass.BCD16:
        case TypeClass.WCHAR:
        case TypeClass.DB_ANY:
          return OperandWidth.Word;
        case TypeClass.DWORD:
        case TypeClass.DINT:
        case TypeClass.REAL:
        case TypeClass.TOD:
        case TypeClass.TIME:
        case TypeClass.UDINT:
        case TypeClass.BCD32:
        case TypeClass.AREF:
          return OperandWidth.Dword;
        // POINTER gets its own 48-bit width, which matches the 48 bits that TypeToBitsize gives
        // it.
        case TypeClass.POINTER:
          return OperandWidth.Tword;
        // Block types map to OperandWidth.Block, which WidthToUnorderedType and WidthToBitsize do
        // not handle. Passing a block width on to them gives TypeClass.UNKNOWN and 0 bits.
        case TypeClass.BLOCK_FB:
        case TypeClass.BLOCK_FC:
        case TypeClass.BLOCK_DB:
        case TypeClass.BLOCK_SDB:
        case TypeClass.BLOCK_SFB:
        case TypeClass.BLOCK_SFC:
        case TypeClass.BLOCK_OB:
          return OperandWidth.Block;
        case TypeClass.DT:
        case TypeClass.LREAL:
        case TypeClass.ULINT:
        case TypeClass.LINT:
        case TypeClass.LWORD:
        case TypeClass.BCD64:
        case TypeClass.LTIME:
        case TypeClass.LTOD:
        case TypeClass.LDT:
        case TypeClass.NREF:
        case TypeClass.CREF:
          return OperandWidth.Qword;
        case TypeClass.ANY:
        case TypeClass.REMOTE:
          return OperandWidth.Pointer;
        default:
          return OperandWidth.Undefined;
      }
    }
    
    /// <summary>
    /// Maps OperandWidths to a certain Type
    /// </summary>
    /// <param name="width">Width to convert</param>
    public static TypeClass WidthToUnorderedType( this OperandWidth width )
    {
      // Picks one representative type for each width, so a round trip loses the exact type. For
      // example, INT goes to Word in TypeToWidth and comes back as WORD here. Block, Undefined and
      // any other width give UNKNOWN.
      switch( width )
      {
        case OperandWidth.Bit:
          return TypeClass.BOOL;
        case OperandWidth.Byte:
          return TypeClass.BYTE;
        case OperandWidth.Word:
          return TypeClass.WORD;
        case OperandWidth.Dword:
          return TypeClass.DWORD;
        case OperandWidth.Tword:
          return TypeClass.POINTER;
        case OperandWidth.Qword:
          return TypeClass.LWORD;
        case OperandWidth.Pointer:
          return TypeClass.ANY;
        default:
          return TypeClass.UNKNOWN;
      }
    }

    /// <summary>
    /// Determines the size of a width in Bits.
    /// </summary>
    /// <param name="width">Width to convert</param>
    /// <returns>Bitsize of operand</returns>
    public static uint WidthToBitsize( this OperandWidth width )
    {
      // Fixed bit counts for each width. For example, Tword gives 48 and Pointer gives 80. Block
      // and Undefined fall to the default and give 0.
      switch( width )
      {
        case OperandWidth.Bit:
          return 1;
        case OperandWidth.Byte:
          return 8;
        case OperandWidth.Word:
          return 16;
        case OperandWidth.Dword:
          return 32;
        case OperandWidth.Tword:
          return 48;
        case OperandWidth.Qword:
          return 64;
        case OperandWidth.Pointer:
          return 80;
        default:
          return 0;
      }
    }

    /// <summary>
    /// Converts a Bitsize to a corresponding OperandWidth
    /// </summary>
    public static OperandWidth BitsizeToWidth(this  uint bitSize )
    {
      // Only exact matches convert. A size such as 24, the size TypeToBitsize gives IEC_SCOUNTER,
      // or 0 for an unknown type, returns OperandWidth.Undefined.
      switch( bitSize )
      {
        case 1:
          return OperandWidth.Bit;
        case 8:
          return OperandWidth.Byte;
        case 16:
          return OperandWidth.Word;
        case 32:
          return OperandWidth.Dword;
        case 48:
          return OperandWidth.Tword;
        case 64:
          return OperandWidth.Qword;
        case 80:
          return OperandWidth.Pointer;
        default:
          return OperandWidth.Undefined;
      }
    }

    /// <summary>
    /// Returns the given OperandWidth as string.
    /// </summary>
    public static string AsString( this OperandWidth width ) => EnumConverter.ToString( width );
    
    #endregion

    #region TypeToSize and TypeToBitSize
    /// <summary>
    /// Returns the fixed size in bits of the normalized base type, and 0 for any type with no case.
    /// Some sizes have no matching OperandWidth: 24, 96, 128, 192, 224, 256, 2048 and 4096 all
    /// become Undefined in BitsizeToWidth. STRING's 2048 bits are 256 bytes and WSTRING's 4096 bits
    /// are 512 bytes.
    /// </summary>
    public static uint TypeToBitsize( this TypeClass type )
    {
      switch( HWOperandTypeMapping.HWTypeToBaseType( type ) )
      {
        case TypeClass.BOOL:
          return 1;
        case TypeClass.BYTE:
        case TypeClass.CHAR:
        case TypeClass.BBOOL:
        case TypeClass.USINT:
        case TypeClass.SINT:
        case TypeClass.BCD8:
          return 8;
        case TypeClass.WORD:
        case TypeClass.INT:
        case TypeClass.DATE:
        case TypeClass.S5TIME:
        case TypeClass.S5COUNT:
        case TypeClass.BLOCK_FB:
        case TypeClass.BLOCK_FC:
        case TypeClass.BLOCK_DB:
        case TypeClass.BLOCK_SDB:
        case TypeClass.COUNTER:
        case TypeClass.TIMER:
        case TypeClass.BLOCK_SFB:
        case TypeClass.BLOCK_SFC:
        case TypeClass.UINT:
        case TypeClass.BCD16:
        case TypeClass.WCHAR:
          return 16;

        // Only this size table covers the IEC counter and timer types. TypeToWidth and
        // MapOperandTypeToLocation have no cases for them.
        case TypeClass.IEC_SCOUNTER:
        case TypeClass.IEC_USCOUNTER:
          return 24;

        case TypeClass.DWORD:
        case TypeClass.DINT:
        case TypeClass.REAL:
        case TypeClass.TOD:
        case TypeClass.TIME:
        case TypeClass.UDINT:
        case TypeClass.BCD32:
        case TypeClass.AREF:
          return 32;


        case TypeClass.POINTER:
        case TypeClass.IEC_COUNTER:
        case TypeClass.IEC_UCOUNTER:
          return 48;

        case TypeClass.DT:
        case TypeClass.LREAL:
        case TypeClass.ULINT:
        case TypeClass.LINT:
        case TypeClass.LWORD:
        case TypeClass.BCD64:
        case TypeClass.LTIME:
        case TypeClass.LTOD:
        case TypeClass.LDT:
        case TypeClass.NREF:
        case TypeClass.CREF:
          return 64;
          
        case TypeClass.ANY:
        case TypeClass.REMOTE:
          return 80;
        
        case TypeClass.DTL:
        case TypeClass.IEC_DCOUNTER:
        case TypeClass.IEC_UDCOUNTER:
        case TypeClass.VREF:
        case TypeClass.FBTREF:
          return 96;
        
        case TypeClass.IEC_TIMER:
        case TypeClass.VAREF:
          return 128;
        
        case TypeClass.IEC_LCOUNTER:
        case TypeClass.IEC_ULCOUNTER:
          return 192;
        
        case TypeClass.IEC_LTIMER:
        case TypeClass.ERROR_STRUCT:
          return 224;
        
        case TypeClass.AOM_IDENT:
          return 256;
        
        case TypeClass.STRING:
          return 2048;
        
        case TypeClass.WSTRING:
          return 4096;
        
        default:
          return 0;
      }
    }

    /// <summary>
    /// bitSize comes from TypeToBitsize. widestMemberBitSize comes from the shared mapping, where
    /// TryGetValue leaves it at 0 if the type is missing. A zero result, whether from a miss or
    /// from a stored 0, falls back to bitSize. For example, a type absent from the mapping with a
    /// table size of 16 gives 16 and 16, and a type of unknown size gives 0 and 0.
    /// </summary>
    public static void GetTypeBitsize( ICoreObject contextObject, TypeClass type, out uint bitSize, out uint widestMemberBitSize )
    {
      bitSize = TypeToBitsize( type );
      TypeToWidestBitSize( contextObject ).TryGetValue( type, out widestMemberBitSize );
      if( widestMemberBitSize == 0 )
      {
        widestMemberBitSize = bitSize;
      }
    }

    /// <summary>
    /// A process-wide cache filled by the first call that finds it null. Later calls reuse it
    /// whatever contextObject they pass, so the mapping is never reloaded per context.
    /// </summary>
    private static IDictionary<TypeClass, uint> s_Type2WidestBitSize;
    private static IDictionary<TypeClass, uint> TypeToWidestBitSize( ICoreObject contextObject )
    {
      if( s_Type2WidestBitSize == null )
      {
        // contextObject is only dereferenced here, so it must be non-null whenever the cache is
        // still empty. If GetTypeToWidestBitSizeMapping returns null, the field stays null and the
        // load is tried again on the next call.
        s_Type2WidestBitSize =
          contextObject.DlcLocater().LoadDlc<ITypeToWidestBitSizeMapping>( "Siemens.Welrator.Lang.BlockInterface.Common.TypeToWidestBitSizeMapping" ).GetTypeToWidestBitSizeMapping();
      }
      // The dictionary itself is returned, so a caller that changed it would change it for every
      // later caller. GetTypeBitsize only reads it.
      return s_Type2WidestBitSize;
    }

    #endregion
  }
}

using System;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Target.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Utilities
{
  /// <summary>
  /// Implements extension methods to check an access modifier regarding its consistency.
  /// </summary>
  internal static class AccessModifierExtension
  {
    /// <summary>
    /// Returns the number of bits represented by the current access modifier.
    /// </summary>
    /// <param name="accessModifier">The access mask modifier.</param>
    /// <returns>The bit length of the access modifier.</returns>
    internal static UInt32 ToBitSize( this AccessModifier accessModifier)
    {
      // The high byte holds the width code; for example 0x0305 >> 8 = 3, which decodes to 16 bits.
      return (UInt32)WidthBitsToBitSize( (int)accessModifier >> 8 );
    }

    /// <summary>
    /// Calculates the bit size indicated by an integer that encodes size by <c>2^(b+1)</c>; values below 2 are returned unchanged.
    /// <para/>
    /// For example: 1, 8, 16, and 32 are encoded as 1, 2, 3, 4.
    /// </summary>
    /// <param name="widthBits">Encoded size.</param>
    /// <returns>Decoded size.</returns>
    private static int WidthBitsToBitSize( int widthBits )
    {
      // Codes 0 and 1 pass through, so 0 means no size and 1 means one bit.
      if ( widthBits < 2 ) return widthBits;
      // For example code 2 gives 1 << 3 = 8 and code 4 gives 1 << 5 = 32.
      return (1 << (widthBits + 1));
    }

    /// <summary>
    /// Helper to determine if an access modifier is set, i.e. not zero.
    /// </summary>
    /// <param name="accessModifier">The access mask modifier.</param>
    /// <returns>returns true of the access modifier is set.</returns>
    internal static bool IsSet(this AccessModifier accessModifier)
    {
      // Only the low 16 bits are tested, so bits above them are ignored.
      return (((UInt16)accessModifier) != 0);
    }
  }

  /// <summary>
  /// Implements name and type validation logic for single bit access.
  /// </summary>
  internal struct AccessModifierInfo
  {
    #region Enums & Members

    internal enum AMType
    {
      Undef,
      Bit,
      Byte,
      Word,
      DWord
    };

    /// <summary>
    /// The default value has Undef type and offset 0; GetIsValid compares against it by value.
    /// </summary>
    public static readonly AccessModifierInfo UndefAM = new AccessModifierInfo();

    #endregion Enums & Members

    #region Construction

    public AccessModifierInfo( AccessModifier am, AMType t, uint accessedOffsetIndex )
      : this()
    {
      OriginalAccessModifier = am;
      Type = t;
      AccessedOffsetIndex = accessedOffsetIndex;
    }

    #endregion Construction

    #region Properties

    /// <summary>
    /// The raw access modifier that was used to create this <see cref="AccessModifierInfo"/>.
    /// </summary>
    public AccessModifier OriginalAccessModifier { get; }

    /// <summary>
    /// The type of the access modifier such as <c>Bit</c>, <c>Byte</c>,.
    /// </summary>
    public AMType Type { get; }

    /// <summary>
    /// Index position pointing to the accessed bit range.
    /// </summary>
    /// <remarks>
    /// For Bit the index is the bit number.
    /// For Byte, Word, and DWord the index is the element number multiplied by 8, 16, or 32.
    /// </remarks>
    public uint AccessedOffsetIndex { get; }

    /// <summary>
    /// The number of bits from the start index that is covered by the modifier.
    /// </summary>
    public uint AccessedBitsize
    {
      get
      {
        switch ( this.Type )
        {
          case AMType.Bit:
            return 1;
          case AMType.Byte:
            return 8;
          case AMType.Word:
            return 16;
          case AMType.DWord:
            return 32;
          default:
            return 0;
        }
      }
    }

    /// <summary>
    /// The <c>OperandType</c> that matches this <see cref="AccessModifierInfo"/>.
    /// </summary>
    public TypeClass CorrespondingOperandType
    {
      get
      {
        switch ( this.Type )
        {
          case AMType.Bit:
            return TypeClass.BOOL;
          case AMType.Byte:
            return TypeClass.BYTE;
          case AMType.Word:
            return TypeClass.WORD;
          case AMType.DWord:
            return TypeClass.DWORD;
          default:
            return TypeClass.Undef;
        }
      }
    }

    #endregion Properties

    #region Factory methods

    /// <summary>
    /// Create a new instance of type <see cref="AccessModifierInfo"/> from a given <c>AccessModifier</c>.
    /// </summary>
    /// <param name="am">The original source access modifier.</param>
    /// <returns>The created <see cref="AccessModifierInfo"/>.</returns>
    public static AccessModifierInfo FromAccessModifier( AccessModifier am )
    {
      // Undefined access modifier
      if ( (UInt16)am == 0 )
        return UndefAM;

      // Extract high byte = Qualifier (BIT, BYTE, WORD, DOUBLEWORD) and low byte = Index (0 .. 31)
      uint qualifier = (UInt16)am & 0xFF00u;
      // For example 0x0203 gives Byte with index 3 scaled to bit offset 24.
      uint index = (UInt16)am & 0x00FFu;

      AMType amType = AMType.Undef;
      // An unknown qualifier leaves the type Undef, and the index keeps its unscaled value.
      switch ( qualifier )
      {
        // Bit access --> [Index] + 1 bit
        case 0x0100u:
          amType = AMType.Bit;
          index *= 1;
          break;
        // Byte access --> [Index] + 8 bit
        case 0x0200u:
          amType = AMType.Byte;
          index *= 8;
          break;
        // Word access --> [Index] + 16 bit
        case 0x0300u:
          amType = AMType.Word;
          index *= 16;
          break;
        // DWord access --> [Index] + 32 bit
        case 0x0400u:
          amType = AMType.DWord;
          index *= 32;
          break;
      }
      return new AccessModifierInfo( am, amType, index );
    }

    #endregion Factory methods

    internal bool GetIsValid( ITargetInfo plc, TypeClass type )
    {
      // An info equal to UndefAM, such as one built from a zero modifier, is accepted for any
      // target and type.
      if ( Object.Equals( this, UndefAM ) )
        return true;

      // Classic PLCs accept no set access modifier.
      if ( plc.IsClassicPLC )
      {
        return false;
      }
      else
      {
        // The type must be simple, and RecalculateType may replace it based on the modifier.
        return (IdentManagerInternalHelper.IsSimpleDataType( type )
             && IdentManagerInternalHelper.RecalculateType( ref type, this.OriginalAccessModifier ));
      }
    }

  }
}

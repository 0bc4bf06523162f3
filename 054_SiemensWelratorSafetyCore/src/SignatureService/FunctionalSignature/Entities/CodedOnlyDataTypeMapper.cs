/*
 * Maps each supported TypeClass to a fixed numeric identifier held in one dictionary, which the
 * constructor fills through InitDictionaries before any lookup can run.
 * GetCommonDataTypeIdentifier only reads that table, and nothing else in the class writes it, so
 * the mapping stays the same for the life of the object.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Build;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
  internal class CodedOnlyDataTypeMapper : IDataTypeMapper
  {
    public CodedOnlyDataTypeMapper()
    {
      this.InitDictionaries();
    }

    /// <summary>
    /// Values are stored as short and widened to uint on read. They need not be distinct: INT32 and
    /// POINTER both hold 15.
    /// </summary>
    private IDictionary<TypeClass, short> m_CodedTypeLength;

    /// <summary>
    /// The result depends on operandType alone. For example, TypeClass.BOOL yields 8 and
    /// TypeClass.TIME yields 523.
    /// </summary>
    public uint GetCommonDataTypeIdentifier(TypeClass operandType, bool fromPlain, TypeClass? plainOperandType = null)
    {
      // A type with no entry raises FunctionalSignatureException with the type in its message,
      // rather than the KeyNotFoundException the indexer would throw.
      if (!this.m_CodedTypeLength.ContainsKey(operandType)) {
        throw new FunctionalSignatureException(string.Format("Tried to get a nonexistent operandtype mapping for '{0}'", operandType));
      }
      return (uint)this.m_CodedTypeLength[operandType];
    }

    #region InitDictionaries
    private void InitDictionaries()
    {
      // Add throws on a repeated key, so each TypeClass may appear only once below. The initial
      // capacity does not limit how many entries can be added.
      this.m_CodedTypeLength = new Dictionary<TypeClass, short>(21);
      this.m_CodedTypeLength.Add(TypeClass.BOOL, 8);
      this.m_CodedTypeLength.Add(TypeClass.BYTE, 7);
      this.m_CodedTypeLength.Add(TypeClass.WORD, 6);
      this.m_CodedTypeLength.Add(TypeClass.STRING, 937);
      this.m_CodedTypeLength.Add(TypeClass.INT, 16);
      this.m_CodedTypeLength.Add(TypeClass.UINT, 17);
      this.m_CodedTypeLength.Add(TypeClass.DWORD, 32);
      this.m_CodedTypeLength.Add(TypeClass.INT32, 15);
      this.m_CodedTypeLength.Add(TypeClass.DINT, 31);
      this.m_CodedTypeLength.Add(TypeClass.LINT, 35);
      this.m_CodedTypeLength.Add(TypeClass.LWORD, 48);
      this.m_CodedTypeLength.Add(TypeClass.TOD, 313);
      this.m_CodedTypeLength.Add(TypeClass.DT, 479);
      this.m_CodedTypeLength.Add(TypeClass.TIME, 523);
      this.m_CodedTypeLength.Add(TypeClass.TIME_OF_DAY, 631);
      this.m_CodedTypeLength.Add(TypeClass.DATE_AND_TIME, 631);
      this.m_CodedTypeLength.Add(TypeClass.POINTER, 15);
      this.m_CodedTypeLength.Add(TypeClass.IDT, 315);
      this.m_CodedTypeLength.Add(TypeClass.CHAR, 47);
      this.m_CodedTypeLength.Add(TypeClass.REAL, 64);
      this.m_CodedTypeLength.Add(TypeClass.DATE, 977);
      this.m_CodedTypeLength.Add(TypeClass.DT_TZ, 1187);
      this.m_CodedTypeLength.Add(TypeClass.TIME_TZ, 1188);
      this.m_CodedTypeLength.Add(TypeClass.TOD_TZ, 1231);
      this.m_CodedTypeLength.Add(TypeClass.BITFIELD, 328);
      this.m_CodedTypeLength.Add(TypeClass.LREAL, 63);
    }
    #endregion InitDictionaries

  }
}

/*
 * Adds a type, a data type reference and a bit size to ident data, and is extended by the storage,
 * reference, type, this-block and named value type data classes.
 */
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.Internal;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
  internal class TempOperandData : TempIdentData
  {
    #region fields

    public IImType SwType { get; set; }

    public int DataTypeReference { get; set; }

    public uint BitSize { get; set; }

    internal TempOperandData TmpOperandData
    {
      get { return this;}
    }
    #endregion // end of fields

    #region constructors
    /// <summary>
    /// Unlike the shorter TempIdentData constructor, this one copies dependencies, state,
    /// cross-reference locations and StorageId from the source, sharing the list and sequence
    /// references.
    /// </summary>
    internal TempOperandData(
      IImType type, int dataTypeReference, uint bitSize,
      TempIdentData tempIdentData)
      :
      base(
      tempIdentData.Name, tempIdentData.Scope,
      tempIdentData.RefId, tempIdentData.Failsafe,
      tempIdentData.IdentDependencies,
      tempIdentData.IdentState,
      tempIdentData.XRefLocationsEnumerable,
      tempIdentData.StorageId)
    {
      SwType = type;
      DataTypeReference = dataTypeReference;
      BitSize = bitSize;
    }

    /// <summary>
    /// Copies another operand data object through the public constructor, reusing the same source
    /// instance for the ident values.
    /// </summary>
    protected TempOperandData(TempOperandData tempOperandData)
      : this(
        tempOperandData.SwType,
        tempOperandData.DataTypeReference,
        tempOperandData.BitSize,
        tempOperandData.TmpIdentData)
    {
    }

    #endregion // end of constructors
  }
}

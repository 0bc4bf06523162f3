/*
 * Adds the reference id of a referenced ident to operand data.
 */
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.Types.Internal;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
  internal class TempReferenceOperandData : TempOperandData
  {
    internal TempReferenceOperandData TmpReferenceOperandData
    {
      get { return this;}
    }

    #region auto properties

    public int ReferenceRefId { get; set; }

    #endregion

    /// <summary>
    /// Type, data type reference, bit size and all ident values, StorageId included, come from the
    /// given TempOperandData, and the reference id is stored as given.
    /// </summary>
    internal TempReferenceOperandData(int referenceRefId, TempOperandData tempOperandData)
      :
      base(
      tempOperandData.SwType, tempOperandData.DataTypeReference,
      tempOperandData.BitSize, tempOperandData.TmpIdentData)
    {
      ReferenceRefId = referenceRefId;
    }
  }
}

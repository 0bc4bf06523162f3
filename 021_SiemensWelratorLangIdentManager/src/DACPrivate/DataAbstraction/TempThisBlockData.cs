/*
 * Adds a block core object to operand data.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.Types.Internal;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
  internal class TempThisBlockData : TempOperandData
  {
    #region auto properties

    public ICoreObject Block { get; set; }

    #endregion

    /// <summary>
    /// Returns the instance itself typed as TempThisBlockData.
    /// </summary>
    internal TempThisBlockData TmpThisBlockData
    {
      get { return this;}
    }
    #region constructors

    /// <summary>
    /// The type, data type reference, bit size and all ident values come from the given
    /// TempOperandData, and the block is stored by reference and may be null.
    /// </summary>
    internal TempThisBlockData(ICoreObject block, TempOperandData tempOperandData)
      :
      base(
      tempOperandData.SwType, tempOperandData.DataTypeReference,
      tempOperandData.BitSize, tempOperandData.TmpIdentData)
    {
      Block = block;
    }
    #endregion
  }
}

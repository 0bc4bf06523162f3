/*
 * Adds a register name to storage data.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
  internal sealed class TempNativeRegisterData : TempStorageData
  {
    /// <summary>
    /// Set once in the constructor and exposed only through the read-only RegisterName, so it
    /// cannot change after construction.
    /// </summary>
    private readonly RegisterName m_RegisterName;

    internal TempNativeRegisterData TmpNativeRegisterData
    {
      get { return this; }
    }
    #region constructors

    /// <summary>
    /// Parent statement, byte-bool flag and operand data come from the given TempStorageData.
    /// </summary>
    internal TempNativeRegisterData(
      RegisterName registerName, TempStorageData tempStorageData)
      :
      base(
        tempStorageData.ParentSpecificStatement, tempStorageData.IsByteBool,
        tempStorageData.TmpOperandData)
    {
      m_RegisterName = registerName;
    }

    #endregion // end of constructors

    #region auto properties

    internal RegisterName RegisterName
    {
      get { return m_RegisterName; }
    }

    #endregion

  }
}

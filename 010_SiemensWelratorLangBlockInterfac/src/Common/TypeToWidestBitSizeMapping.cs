/*
 * Lazily supplies a mapping from each type class to its widest bit size, fetched from
 * PredefinedType on first request and cached for later calls.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Common
{
  using Siemens.Automation.Basics.Collections.Generic;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

  #region internal component

  internal class TypeToWidestBitSizeMapping : 
    DlcBase,
    ITypeToWidestBitSizeMapping
  {
    #region construction

    public System.Collections.Generic.IDictionary<TypeClass, uint> GetTypeToWidestBitSizeMapping()
    {
      // The first call fills the cache and later calls return that same instance; a null result
      // would be fetched again next time.
      return this.m_TypeToWidestBitSizeMapping ?? (this.m_TypeToWidestBitSizeMapping = 
                                                     PredefinedType.GetTypeToWidestBitSizeMapping());
    }

    #endregion

    /// <summary>
    /// Null until the first call.
    /// </summary>
    private PEDictionary<TypeClass, uint> m_TypeToWidestBitSizeMapping;
  }

  #endregion
}

using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.Lang.PlcLibrary.DOLInternal
{
  /// <summary>
  /// Finds the library generation support of a working context. Only an application that generates a library
  /// registers one; elsewhere there is none and callers take their own lookup.
  /// </summary>
  public static class PlcLibGenerationSupport
  {
    /// <summary>
    /// The library generation support registered in the locator's working context, or null when no library is
    /// being generated there.
    /// </summary>
    public static VelvoTroLibGenerationSupport GetLibCreationSupport(DlcLocater locator)
    {
      return locator.GetCommonService<VelvoTroLibGenerationSupport>();
    }
  }
}

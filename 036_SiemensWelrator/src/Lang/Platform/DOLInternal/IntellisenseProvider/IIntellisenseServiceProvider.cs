namespace Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider
{
  /// <summary>
  /// The service provider for IIntellisenseProvider objects.
  /// </summary>
  public interface IIntellisenseServiceProvider
  {
    /// <summary>
    /// Get an intellisense provider. The caller has to dispose this object.
    /// </summary>
    /// <returns>The intellisense provider.</returns>
    IIntellisenseProvider GetIntellisenseProvider();
    /// <summary>
    /// Get an intellisense filter factory. The caller has to dispose this object.
    /// </summary>
    IIntellisenseFilterFactoryExtended GetIntellisenseFilterFactory();
  }
}

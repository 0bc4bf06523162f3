using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions
{
  /// <summary>
  ///   Provides functionality regarding service instances
  /// </summary>
  public interface ICoreExtensionServiceFacade
  {
    /// <summary>
    ///   Gets the common service instance of the corresponding working context.
    /// </summary>
    /// <typeparam name="T">Type of the service</typeparam>
    /// <param name="coreObject">The core object.</param>
    /// <returns>The service instance</returns>
    T GetCommonService<T>(ICoreObject coreObject) where T : class;

    /// <summary>
    /// Gets the service instance of the object.
    /// </summary>
    /// <typeparam name="T">Type of the service</typeparam>
    /// <param name="obj">The obj.</param>
    /// <returns>The service instance</returns>
    T GetService<T>(object obj) where T : class;

    /// <summary>
    /// Gets the unit service instance of the corresponding working context.
    /// </summary>
    /// <typeparam name="T">Type of the service</typeparam>
    /// <param name="coreObject">The core object.</param>
    /// <returns>
    /// The unit service instance or <c>null</c>.
    /// </returns>
    T GetUnitService<T>(ICoreObject coreObject) where T : class, ISwUnitBase;
  }
}

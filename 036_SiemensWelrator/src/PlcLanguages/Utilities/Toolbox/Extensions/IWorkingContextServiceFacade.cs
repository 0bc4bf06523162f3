using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions
{
  /// <summary>
  ///   Provides functionality related to service retrival.
  /// </summary>
  public interface IWorkingContextServiceFacade
  {
    /// <summary>
    ///   Gets the common service instance of the corresponding working context.
    /// </summary>
    /// <typeparam name="T">service type</typeparam>
    /// <param name="wc">The working context</param>
    /// <returns>The common service instance or <c>null</c></returns>
    T GetCommonService<T>(IWorkingContext wc) where T : class;

    /// <summary>
    ///   Tries to get the common service instance of the corresponding working context.
    /// </summary>
    /// <typeparam name="T">service type</typeparam>
    /// <param name="wc">The working context</param>
    /// <returns>The common service instance or <c>null</c></returns>
    T TryGetCommonService<T>(IWorkingContext wc) where T : class;

    /// <summary>
    ///   Gets the unit service factory.
    /// </summary>
    /// <returns>The unit service factory instance</returns>
    ISplSwUnitServiceFactory GetUnitServiceFactory(IWorkingContext wc);
  }
}

using Siemens.Automation.Basics;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions
{
  /// <summary>
  /// Provides functionality regarding dlc services.
  /// </summary>
  public interface IWorkingContextDlcFacade
  {
    /// <summary>
    /// Gets the specified service type of the corresponding WorkingContext.
    /// </summary>
    /// <typeparam name="T">service type</typeparam>
    /// <param name="wc">The working context</param>
    /// <param name="dlcServiceId">Id of the dlc in which the service is implemented</param>
    /// <returns>service instance</returns>
    T LoadDlc<T>(IWorkingContext wc, string dlcServiceId) where T : class;

    /// <summary>
    /// Gets the specified service type of the corresponding WorkingContext.
    /// </summary>
    /// <typeparam name="T">service type</typeparam>
    /// <param name="wc">The working context</param>
    /// <param name="dlcServiceId">Id of the dlc in which the service is implemented</param>
    /// <returns>service instance or <c>null</c></returns>
    T TryLoadDlc<T>(IWorkingContext wc, string dlcServiceId) where T : class;

    /// <summary>
    /// Loads all dlcs in the specified context that implements the given service.
    /// </summary>
    /// <typeparam name="T">service type</typeparam>
    /// <param name="wc">The working context</param>
    /// <returns>enumerable of dlcs</returns>
    IEnumerable<T> LoadDlcs<T>(IWorkingContext wc) where T : class;

    /// <summary>
    /// Finds all dlcs that are able to implement the specifed service type.
    /// </summary>
    /// <typeparam name="T">service type to query for.</typeparam>
    /// <param name="wc">working context to query in.</param>
    /// <returns>all dlcs that are able to implement the specified service. </returns>
    IEnumerable<IDlcMetaInfo> FindDlcs<T>(IWorkingContext wc) where T : class;

    /// <summary>
    /// Activates the bulk mode for ObjectFrame
    /// </summary>
    /// <param name="wc">The working context</param>
    /// <returns>Activation scope</returns>
    System.IDisposable ActivateObjectFrameBulkMode(IWorkingContext wc);
  }
}

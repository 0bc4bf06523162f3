using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions
{
  /// <summary>
  ///   Provides functionality regarding dlc handling.
  /// </summary>
  public interface ICoreExtensionDlcFacade
  {
    /// <summary>
    ///   Gets the working context.
    /// </summary>
    /// <param name="contextBoundObject">The context bound object.</param>
    /// <returns>working context</returns>
    IWorkingContext GetWorkingContext(ICoreObject contextBoundObject);

    /// <summary>
    ///   Gets the dlc locater.
    /// </summary>
    /// <param name="contextBoundObject">The context bound object.</param>
    /// <returns>dlc locator</returns>
    DlcLocater DlcLocater(ICoreObject contextBoundObject);

    /// <summary>
    ///   Gets the specified service type of the corresponding WorkingContext.
    /// </summary>
    /// <typeparam name="T">Service type</typeparam>
    /// <param name="coreObject">The core object.</param>
    /// <param name="dlcServiceId">
    /// Id of the dlc in which the service is implemented
    /// </param>
    /// <returns>service instance</returns>
    T LoadDlc<T>(ICoreObject coreObject, string dlcServiceId) where T : class;

    /// <summary>
    ///   Gets the specified service type of the corresponding WorkingContext.
    /// </summary>
    /// <typeparam name="T">service type</typeparam>
    /// <param name="coreObject">The core object.</param>
    /// <param name="dlcServiceId">
    /// Id of the dlc in which the service is implemented
    /// </param>
    /// <returns>service instance or <c>null</c></returns>
    T TryLoadDlc<T>(ICoreObject coreObject, string dlcServiceId) where T : class;
  }
}

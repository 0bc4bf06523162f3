using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions
{
  /// <summary>
  ///   Provides functionality regarding business logic handling.
  /// </summary>
  public interface ICoreExtensionBusinessLogicFacade
  {
    /// <summary>
    ///   Gets the business logic of the specified type.
    /// </summary>
    /// <typeparam name="T">Type of the business logic</typeparam>
    /// <param name="coreObject">CoreObject</param>
    /// <param name="businessLogicDlc">
    ///   Business logic dlc identifier. If not specified - business logic will be get per type-
    ///   bound. Otherwise per working context (if exists)
    /// </param>
    /// <returns>
    ///   Business logic or <c>null</c>.
    /// </returns>
    T GetBusinessLogic<T>(ICoreObject coreObject, string businessLogicDlc);

    /// <summary>
    ///   Gets a business logic of the specified type.
    /// </summary>
    /// <param name="coreObject">Core Object</param>
    /// <param name="businessLogicDlc">
    ///   Business logic dlc identifier. If not specified - business logic will be get per type-
    ///   bound. Otherwise per working context (if exists)
    /// </param>
    /// <returns>
    /// Business logic or <c>null</c>.
    /// </returns>
    IBusinessLogicObject GetBusinessLogic(ICoreObject coreObject, string businessLogicDlc);

    /// <summary>
    /// Resets the business logic.
    /// </summary>
    /// <param name="coreObject">Core Object</param>
    /// <param name="businessLogicDlc">
    ///   Business logic dlc identifier. If not specified - business logic will be get per type-
    ///   bound. Otherwise per working context (if exists)
    /// </param>
    void ResetBusinessLogic(ICoreObject coreObject, string businessLogicDlc);

    /// <summary>
    ///   Determines whether the specified core object has business logic.
    /// </summary>
    /// <param name="coreObject">Core Object</param>
    /// <param name="businessLogicDlc">
    ///   Business logic dlc identifier. If not specified - business logic will be get per type-
    ///   bound. Otherwise per working context (if exists)
    /// </param>
    /// <returns>
    ///   <c>true</c> if the specified core object has business logic; otherwise, <c>false</c>.
    /// </returns>
    bool HasBusinessLogic(ICoreObject coreObject, string businessLogicDlc);
  }
}

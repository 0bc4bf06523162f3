using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using IWorkingContext = Siemens.Automation.Basics.IWorkingContext;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions
{
  /// <summary>
  /// Provides functionality related to core object information. 
  /// </summary>
  public interface ICoreExtensionInfoFacade
  {
    /// <summary>
    /// Tells whether the core object can still be used. Check this before calling the other members
    /// of this facade on an object that may have been deleted or unloaded, because the shown
    /// contract gives no other way to test that.
    /// </summary>
    bool IsValidObject(ICoreObject coreObject);

    /// <summary>
    ///   Determines whether the core object exact type of the specified type id.
    /// </summary>
    /// <param name="coreObject">The core object.</param>
    /// <param name="typeId">The type id.</param>
    /// <returns>
    ///   <c>true</c> if exact type of [the specified core object] at the specified type id; otherwise <c>false</c>.
    /// </returns>
    bool IsExactTypeOf(ICoreObject coreObject, TypeId typeId);

    /// <summary>
    ///   Determines whether the specified edition is supported by the given service.
    /// </summary>
    /// <param name="coreObject">The core object.</param>
    /// <param name="packageContainerService">The package container service.</param>
    /// <returns>
    ///   <c>true</c> if [is edition supported] [the specified core object]; otherwise, <c>false</c>.
    /// </returns>
    bool IsEditionSupported(ICoreObject coreObject, IPackageContainerService packageContainerService);

    /// <summary>
    /// Gets the project context.
    /// </summary>
    /// <param name="workingContext">The working context.</param>
    /// <returns>the project context (otherwise <c>null</c>).</returns>
    ICoreContext GetProjectContext(IWorkingContext workingContext);

    /// <summary>
    /// Gets the project persistence.
    /// </summary>
    /// <param name="workingContext">The working context.</param>
    /// <returns>the project persistence (otherwise <c>null</c>).</returns>
    ICorePersistence GetProjectPersistence(IWorkingContext workingContext);

    /// <summary>
    /// Gets the base unit data.
    /// </summary>
    /// <param name="coreObject">The core object.</param>
    /// <returns>CoreObject of BaseUnitData (null, if not exists)</returns>
    ICoreObject GetBaseUnitData(ICoreObject coreObject);
  }
}

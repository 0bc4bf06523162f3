using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.Lang.ProgUnit.DOLInternal
{
  /// <summary>
  /// Handling creation and removal of online only code elements - e.g. DBs created by upload or online elements
  /// removed until next upload or online compile.
  /// </summary>
  public interface ISplSwUnitOnlineCache : ISwUnitBase, IBusinessLogicObject
  {
    /// <summary>
    /// Initializes PlObjects inside SwUnits which are the base for the online only CoreObjects.
    /// </summary>
    IList<IDeferredAction> BuildupOnlineUnitsCache();

    /// <summary>
    /// This method will remove all existing adapters and recreate them if necessary from the given plentity.
    /// </summary>
    /// <param name="offlineTarget">The offline target where the stubs are added.</param>
    /// <param name="onlinePlcEntity">The information object containing the status info for all system objects of the software on
    ///the controller.</param>
    void RecreateAllOfflineUnitsFromOnlinePlcEntity(ICoreObject offlineTarget, VelvoTroEntityInfo onlinePlcEntity);

    /// <summary>
    /// This method will remove all existing adapters and recreate them if necessary from the given plentity.
    /// </summary>
    /// <param name="offlineTarget">The offline target where the stubs are added.</param>
    /// <param name="unitList">the list of units to check for online only objects.</param>
    /// <param name="onlinePlcEntity">The information object containing the status info for all system objects of the software on
    ///the controller.</param>
    void RecreateOfflineUnitsFromOnlinePlcEntity(ICoreObject offlineTarget, IList<ICoreObject> unitList, VelvoTroEntityInfo onlinePlcEntity);

    /// <summary>
    /// This method will get the appropiate parent for an online bock in the given plc entity.
    /// </summary>
    /// <param name="controllerTarget">The controller target where the plc entity comes from.</param>
    /// <param name="plcEntity">The plc entity data.</param>
    /// <param name="typeInfo">the type info of the given block.</param>
    /// <returns>The parent, maybe null if there is no valid path given.</returns>
    ICoreObject GetAppropiateParent(ICoreObject controllerTarget,
                                    VelvoTroEntityInfo plcEntity,
                                    IObjectTypeInfo typeInfo);

    /// <summary>
    /// GetAppropiateParent overload
    /// </summary>
    /// <param name="controllerTarget">The controller target where the plc entity comes from.</param>
    /// <param name="onlineBlock">The online block.</param>
    /// <returns>The parent, maybe null if there is no valid path given.</returns>
    ICoreObject GetAppropiateParent(ICoreObject controllerTarget, ICoreObject onlineBlock);

    /// <summary>
    /// Retrieves all OnlineOnly objects which are needed for the show static supervisions on
    /// variable tables command.
    /// </summary>
    /// <param name="filter">Is used to filter the objects. If null, no filter will be applied.</param>
    /// <returns>List of requested objects.</returns>
    List<IBrowsable> GetRequestedOnlineOnlys(IBrowsingFilter filter);

    /// <summary>
    /// Retrieves all OnlineOnly objects of an unit.
    /// </summary>
    /// <param name="parentOnlineUnit">OnlineOnly unit</param>
    /// <param name="desiredElementTypes">Is used to specify the wanted OnlineOnly object types.</param>
    /// <param name="filter">Is used to filter the objects. If null, no filter will be applied.</param>
    /// <returns>List of requested objects.</returns>
    IReadOnlyCollection<IBrowsable> GetOnlineOnlyUnitCodeElements(ISplSwUnit parentOnlineUnit, SplUnitCodeElementType desiredElementTypes, IBrowsingFilter filter);

    /// <summary>
    /// Cleanup of all online objects.
    /// </summary>
    void CleanupOnlineObjects();
  }
}

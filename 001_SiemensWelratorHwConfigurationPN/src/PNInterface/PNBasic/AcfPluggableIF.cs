/*
 * Registers a named generic method on the config object's base actions when the ACF is
 * initialized, and unregisters it under the same name when it is prepared for removal. The
 * registered method takes method data and makes the object's Parent link point at whatever its
 * Container link points at. It does nothing in a temporary context or while a software update,
 * transformation or PLC data download is running.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNBasic
{
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.Opns.ObjectModel;
  using Siemens.Welrator.HwConfiguration.Basics.ActionObj;
  using Siemens.Welrator.HwConfiguration.Basics.Acf;
  using Siemens.Welrator.HwConfiguration.Basics.Basics;
  using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
  using Siemens.Welrator.HwConfiguration.Basics.Meta;
  using Siemens.Welrator.HwConfiguration.Basics.Utilities;
  using Siemens.Welrator.HwConfiguration.Model;

  /// <summary>
  /// ACF for the pluggable interface.
  /// </summary>
  [Acf("AcfPluggableIF", 16, 0, 0, 0)]
  public class AcfPluggableIF : AcfSingletonBase
  {
    /// <summary>
    ///  Initializes a new instance of the <see cref="AcfPluggableIF"/> class.
    /// </summary>
    /// <param name="acfInfo">The ACF info.</param>
    public AcfPluggableIF(IAcfInfo acfInfo)
      : base(acfInfo)
    {
    }

    ///<Inheritdoc/>
    public override void InitAcf(IAcfManager acfManager)
    {
      // A null manager skips everything, base initialization included.
      if (acfManager == null)
      {
        return;
      }

      base.InitAcf(acfManager);

      // Base initialization has already run at this point, so a missing action table only skips
      // the registration.
      IBaseActions actions = acfManager.ConfigObject.BaseActions;
      if (actions == null)
      {
        return;
      }

      // The name must match the string unregistered in PrepareRemove, or the method stays
      // registered after removal.
      actions.RegisterMethod("AddParentLinkToInterfaceSubmodule", GenericMethodAddParentLinkToInterfaceSubmodule);
    }

    public override void PrepareRemove(IAcfManager acfManager)
    {
      if (acfManager == null)
      {
        return;
      }

      base.PrepareRemove(acfManager);
      IBaseActions actions = acfManager.ConfigObject.BaseActions;
      if (actions == null)
      {
        return;
      }

      // Same name as registered in InitAcf.
      actions.UnregisterMethod("AddParentLinkToInterfaceSubmodule");
    }

    /// <summary>
    /// Re-creates the link to the module the place holder module is plugged in version 
    /// alternative to the copy and paste action.
    /// </summary>
    /// <param name="methodData">The method data.</param>
    private void GenericMethodAddParentLinkToInterfaceSubmodule(IMethodData methodData)
    {
      IConfigBase configBase = methodData?.ConfigObject;
      if (configBase == null)
      {
        return;
      }

      // In any of these states the links are left exactly as they are.
      if (configBase.HwcnBasicsFacade.IsTemporaryContext ||
          configBase.HwcnBasicsFacade.EngineeringSystemState.IsAny(
            EngineeringSystemStates.IsSoftwareUpdateRunning |
            EngineeringSystemStates.IsTransformationExecuting |
            EngineeringSystemStates.IsPLCDataDownload))
      {
        return;
      }

      // The Container link is the relink target; without it the Parent link is not touched.
      IConfigBase ioSystem = configBase.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
      if (ioSystem == null)
      {
        return; 
      }

      IConfigBase parentDeviceItem = configBase.LinkAccess.GetLinkedObject((int)DeviceItemData.Parent);
      // The existing parent link is removed before the container is added, so the old parent is no
      // longer linked. With no parent the container is just added, and when both are the same
      // object nothing is written.
      if (ioSystem != parentDeviceItem)
      {
        if (parentDeviceItem != null)
        {
          configBase.CoreObject.RemoveLink(DeviceItemData.Parent, parentDeviceItem.CoreObject);
        }
        configBase.CoreObject.AddLink(DeviceItemData.Parent, ioSystem.CoreObject);
      }
    }
  }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Constants.BLWrappers;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron
{
  /// <summary>
  /// Checking the consistency of Isochronous devices.
  /// </summary>
  [Acf("AcfCentralIsoDeviceChecker", 15, 1, 0, 0)]
  internal class AcfCentralIsoDeviceChecker : AcfBase
  {
    #region Private Members

    /// <summary>
    /// BLFactoryService for Centraliosync.
    /// </summary>
    private IBLServiceFactory m_BLFactoryService;

    /// <summary>
    /// Message id, if the IO-Controller is not on isochronous mode.
    /// but there is at least one normal/clock synchronous DAP.
    /// </summary>
    private const string CC_ISOCHRONOUS_DISABLED_AT_CPU = "CC_ISOCHRONOUS_DISABLED_AT_CPU";

    /// <summary>
    /// Message id, if the IO-Controller is on isochronous mode,
    /// but there is not any normal/clock synchronous DAP.
    /// </summary>
    private const string CC_ISOCHRONOUS_SUBMODUL_NOT_EXISTS_AT_ISOCHRONOUS_CPU = "CC_ISOCHRONOUS_SUBMODUL_NOT_EXISTS_AT_ISOCHRONOUS_CPU";

    /// <summary>
    /// Message id, if sync type of the IO-Controller is not correct for a normal/clock synchronous device.
    /// </summary>
    private const string CC_ISOCHRONOUS_NO_APPROPRIATE_DECENTRAL_IOSYSTEM = "CC_ISOCHRONOUS_NO_APPROPRIATE_DECENTRAL_IOSYSTEM";

    #endregion Private Members

    /// <summary>
    /// Ctor.
    /// </summary>
    /// <param name="acfInfo">IAcfInfo</param>
    public AcfCentralIsoDeviceChecker(IAcfInfo acfInfo)
      : base(acfInfo) {}

    /// <summary>
    /// Initiate the ACF
    /// </summary>
    /// <param name="mgr">
    /// IAcfManager
    /// </param>
    public override void InitAcf(IAcfManager mgr)
    {
      // Args check
      if (mgr == null)
      {
        throw new ArgumentNullException("mgr");
      }

      // first call to base class to forward the AcfManager reference
      base.InitAcf(mgr);

      // The factory is fetched once here and reused by every consistency check; if the load does
      // not yield an IBLServiceFactory the field stays null.
      m_BLFactoryService = AcfManager.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper.BLServiceFactory") as IBLServiceFactory;

      // method consistency check
      AcfManager.ConfigObject.BaseActions.BaseActions.RegisterMulticastMethod("CheckConsistency", 5000, MethodConsistencyCheck);
    }

    /// <summary>
    /// event directly before ACF removal
    /// </summary>
    public override void PrepareRemove()
    {
      // Removal can happen after BaseActions is gone, so unregistering is skipped rather than
      // failing.
      IBaseActions baseActions = AcfManager.ConfigObject.BaseActions;
      if (baseActions == null)
      {
        return;
      }

      // Name, priority and delegate must match the registration in InitAcf exactly, or the handler
      // stays registered.
      baseActions.UnregisterMulticastMethod("CheckConsistency", 5000, MethodConsistencyCheck);
    }

    /// <summary>
    /// Consistency check
    /// </summary>
    /// <param name="methodData">IMethodData, example "CheckConsistency(IConfigObject, out int) out object"</param>
    private void MethodConsistencyCheck(IMethodData methodData)
    {
      ICheckConsistencyMethodData checkData = methodData as ICheckConsistencyMethodData;
      // The multicast call may carry data of other kinds; only consistency-check data is handled.
      if (checkData == null)
      {
        return;
      }

      IBLService BLService = null;
      // The BL service is scoped to this one check and disposed when it ends, so the helpers below
      // must not keep it.
      using (BLService = this.m_BLFactoryService.GetBLService<ICompileCacheBehavior>(checkData.ConfigObject, "PnIsochronCentralBL"))
      {
        // Collected once and passed in, so the loop below sees the same module set as the
        // CPU-level checks.
        List<IConfigBase> ioModules = GetIoModulesWithClockSyncSupport();

        /* Objective 1: Iterate all Decentral IO Modules/Submodules, if Isochron device exists at CPU don't allow any DAP without ClockSync mode.
         *              Check all elements, if isochronous attribute of the CPU is not set but there is a ClockSync DAP, then error.
         * Objective 2: No device consistency if isochronous CPU and no ClockSync DAP at all. */
        CheckIsochronSubmodulesInCPU(checkData, BLService, ioModules);

        // These consistency checks will only performed if isochron supported at cpu
        bool isoCpu = checkData.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnIsochron",
                                                                               new AttributeAccessCode(), false);

        // Objectives 3 to 5 only make sense for an isochronous CPU, so they are skipped entirely
        // otherwise.
        if (isoCpu)
        {
          int pnSynchronizationMode = AttributeUtilities.GetPnIsoSynchronizationMode(checkData.ConfigObject.CoreObject);

          /* Objective 3: If sync type of the IO-Controller is not correct for a normal/clock synchronous device. */
          ValidateSynchronizationMode(checkData, BLService, pnSynchronizationMode);

          /* Objective 4: Check if there is a DAP which has Clock Sync and has "Update Time" >= "TiTo" of Cpu.*/
          PnIsochronUtilities.CheckUpdateTimeGreaterThanTiToValue(checkData.ConfigObject, checkData, BLService);

          /* Objective 5: Check out of range ("TiTo" of DSV, dependent on device) of Ti-To at CPU */
          PnIsochronUtilities.CheckIsochronTiToValueRange(checkData.ConfigObject, checkData, BLService);
        }
      }
    }

    /// <summary>
    /// Reports submodules that require isochrony but are not clock-synchronous, and a mismatch
    /// between the CPU's isochronous flag and the count of clock-sync submodules.
    /// </summary>
    private void CheckIsochronSubmodulesInCPU(ICheckConsistencyMethodData checkData, IBLService centralIsoBL, List<IConfigBase> ioModulesWithClockSyncSupport)
    {
      IConfigBase IosystemBase = checkData.ConfigObject;
      if (IosystemBase == null || centralIsoBL == null || ioModulesWithClockSyncSupport == null)
      {
        return;
      }

      AttributeAccessCode myAAC = new AttributeAccessCode();

      // Read from the BL property, not the raw attribute, so the result follows the BL view of the
      // CPU.
      bool isoCpu = centralIsoBL.GetBLProperty<bool>("PnIsochron").PropertyValue;

      int iNumberOfClockSyncSubmodul = 0;

      foreach (IConfigBase device in ioModulesWithClockSyncSupport)
      {
        bool isClockSyncModeDAP = device.AttributeAccess.GetAnyAttribute<bool>("ClockSyncMode",
                                                                               myAAC.GetNew(), false);
        bool isRequired = device.AttributeAccess.GetAnyAttribute<bool>("PnIsochroneModeRequired", myAAC.GetNew(), false);
        // Each such submodule gets its own error, independent of the CPU-level result.
        if (isRequired && !isClockSyncModeDAP)
        {
          checkData.SetReturnCode(device, ActionReturnCode.Error);
          checkData.Log(device, "PnFunctionsInterfaceSubmodulesFeedback", "CC_ISOCHRONOUS_REQUIRED_AT_SUBMODUL", new MessageCellParameters(null, null));
        }

        if (isClockSyncModeDAP)
        {
          iNumberOfClockSyncSubmodul++;
        }
      }

      // Example: CPU not isochronous and 2 clock-sync submodules gives one error on the CPU
      // object.
      if (!isoCpu && iNumberOfClockSyncSubmodul > 0)
      {
        FillMethodData(checkData, IosystemBase, CC_ISOCHRONOUS_DISABLED_AT_CPU, true);
      }

      // Example: CPU isochronous and 0 clock-sync submodules, including the empty list, gives one
      // error on the CPU object.
      if (isoCpu && iNumberOfClockSyncSubmodul == 0)
      {
        FillMethodData(checkData, IosystemBase, CC_ISOCHRONOUS_SUBMODUL_NOT_EXISTS_AT_ISOCHRONOUS_CPU, true);
      }
    }

    /// <summary>
    /// Validate that synchronization mode of the IO-Controller is correct
    /// </summary>
    /// <param name="checkData"> CheckConsistencydata for generating ErrorMessages in case of a mismatch.</param>
    /// <param name="centralIsoBL"> Use to check current synchronization mode.</param>
    /// <param name="pnIoSynchronizationMode"> Value of synchronization mode to check.</param>
    private void ValidateSynchronizationMode(ICheckConsistencyMethodData checkData, IBLService centralIsoBL, int pnIoSynchronizationMode)
    {
      if (checkData.ConfigObject == null || centralIsoBL == null)
      {
        return;
      }

      using (IBLProperty<int, PnIsochronBaseBLC.SyncModeBLPCheck> syncModeBLP = centralIsoBL.GetBLProperty<int, PnIsochronBaseBLC.SyncModeBLPCheck>("IsoSyncMode"))
      {
        // Any result other than E_OK counts as an invalid mode; this message takes no name
        // argument.
        if (syncModeBLP.Validate(pnIoSynchronizationMode) != PnIsochronBaseBLC.SyncModeBLPCheck.E_OK)
        {
          FillMethodData(checkData, checkData.ConfigObject, CC_ISOCHRONOUS_NO_APPROPRIATE_DECENTRAL_IOSYSTEM, false);
        }
      }
    }

    /// <summary>
    /// Logs an error with a navigator to the isochronous section, whose name depends on the
    /// firmware version of configBase.
    /// </summary>
    private void FillMethodData(ICheckConsistencyMethodData checkData, IConfigBase configBase, string errorMessageId, bool parameterNecessary)
    {
      string sectionName = PnIsochronUtilities.GetIsochronousSectionNameBasedOnFwVersion(PnIsochronUtilities.GetFwVersion(configBase));
      ILocationNavigator navigator = GeneralUtilities.GetLocationNavigator(configBase, 
        "LogicalNet", sectionName, string.Empty, null);

      string devName = AttributeUtilities.GetName(configBase);
      // Messages without a placeholder get null arguments instead of the device name.
      object[] args = parameterNecessary ? new object[] { devName } : null;

      checkData.SetReturnCode(configBase, ActionReturnCode.Error);
      checkData.Log(configBase, "PnFunctionsInterfaceSubmodulesFeedback", errorMessageId, new MessageCellParameters(navigator, args));

      return;
    }

    /// <summary>
    /// Get all DAPs which support clock synchronous mode.
    /// </summary>
    /// <returns> All DAPs which support clock synchronous mode.</returns>
    public virtual List<IConfigBase> GetIoModulesWithClockSyncSupport()
    {
      List<IConfigBase> iosystemModules = NavigationUtilities.GetModulesOrSubmodulesOfIsochronCentralStation(AcfManager.ConfigObject);
      // An empty list is returned as is without filtering.
      if (iosystemModules.Count < 1)
      {
        return iosystemModules;
      }

      // only search the ModuleOrSubModule for clockSyncModeSupported 
      return iosystemModules.Where((iom => IsIoModule(iom))).ToList();
    }

    /// <summary>
    /// Is the ConfigObject a Clock Synchronous Module.
    /// </summary>
    /// <param name="module"> The module to check</param>
    /// <returns> True, if it's a clock sync module.</returns>
    protected bool IsIoModule(IConfigBase module)
    {
      // Objects without a device item type are never counted, which avoids the module checks on
      // them.
      if (module == null || DeviceItemType.Get(module) == null)
      {
        return false;
      }

      if (DeviceItemType.IsModule(module) || DeviceItemType.IsSubModule(module))
      {
        return AttributeUtilities.SupportsClockSynchronizedMode(module);
      }

      return false;
    }
  }
}

/*
 * Static helpers shared by the submodule-granular grid and its property adapters. They build the
 * grid and a tree of shared-access wrappers for a device, resolve and cache the submodule behind a
 * grid cell, and fill the list of selectable update times. They also prune grid and radio-button
 * controls from an XML layout when the device or controller lacks support. Further helpers read or
 * write the update mode, update time and local reduction ratio on submodules and head modules.
 * Update times come from frame data when a submodule's update mode is 0, and from the stored
 * PnIoSubmoduleUpdateTime attribute otherwise, defaulting to 32.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using ICoreObject = Siemens.Automation.ObjectFrame.ICoreObject;
using IConfigBase = Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase;
using IConfigObject = Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject;
using IConfigObjectCollection = Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObjectCollection;
using IHwcnBasicsFacade = Siemens.Welrator.HwConfiguration.Basics.Basics.IHwcnBasicsFacade;
using NavigationUtilities = Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.OnlineHelp;
using SharedDeviceUtility = Siemens.Welrator.HwConfiguration.PNFunctions.Common.SharedDeviceUtility;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Services;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.nIOCR.UI
{
    /// <summary>
    /// Common GUI Logic for Submodule Granular <see cref="IGrid"/> and <see cref="ModuleGranularGrid"/>
    /// </summary>
    internal static class SubmoduleGranularGUI
    {
        /// <summary>
        /// Creates a new <see cref="IGrid"/> instance.
        /// </summary>
        internal static IGrid CreateGrid(
            ModuleGranularGridViewData viewData,
            ITipInfoProvider tipInfoProvider)
        {
            if (viewData == null)
            {
                throw new ArgumentNullException("viewData");
            }
            if (tipInfoProvider == null)
            {
                throw new ArgumentNullException("tipInfoProvider");
            }
            // The concrete SubmoduleGranularGrid is returned behind the IGrid interface.
            return new SubmoduleGranularGrid(viewData, tipInfoProvider);
        }

        /// <summary>
        /// Get the access-list with the sharedcapable submodules at first level.  <br />
        /// Prerequisites: <em>headModule</em> must be valid. <br />
        /// </summary>
        /// <param name="headModule">Current head module.</param>
        /// <returns>First-level access list of head module.</returns>
        internal static SharedAccessObjectWrapper GetAccessList(ICoreObject headModule)
        {
            if (headModule == null)
            {
                throw new ArgumentNullException("headModule");
            }

            // A head module that is not under a device yields null instead of an empty tree.
            ICoreObject iodevice = NavigationUtilities.GetDevice(headModule);
            if (iodevice == null)
            {
                return null;
            }

            // The root wrapper holds no object (null) and only groups the top-level modules; each
            // child gets its Parent set back to the root and its subtree built recursively.
            var sharedAccessData = new SharedAccessObjectWrapper(null);

            foreach (ICoreObject submodule in NavigationUtilities.GetModulesOfDevice(iodevice, true))
            {
                var accessObject = new SharedAccessObjectWrapper(submodule);
                sharedAccessData.Children.Add(accessObject);
                accessObject.Parent = sharedAccessData;
                BuildHierarchy(accessObject);
            }
            return sharedAccessData;
        }

        /// <summary>
        /// Gets the config submodule for the <paramref name="adapter"/> grid item.
        /// </summary>
        /// <param name="adapter"></param>
        /// <param name="hwcnBasicsFacade"></param>
        /// <returns></returns>
        internal static IConfigBase GetGridItemSubmodule(PropertyAdapterBase adapter,
            IHwcnBasicsFacade hwcnBasicsFacade)
        {
            if (hwcnBasicsFacade == null)
            {
                throw new ArgumentNullException("hwcnBasicsFacade");
            }

            // The cast throws for any other adapter type, since only update-time adapters carry a
            // PropertyGridItem.
            var updateTimeAdapter = (ModuleGranularUpdateTimePropertyAdapter)adapter;
            // The resolved submodule is cached on the grid item, so the lookup through
            // SubmoduleGranularUtility runs on the first call, and again on later calls as long as
            // it keeps returning null.
            if (updateTimeAdapter.PropertyGridItem.OwnerConfigObject != null)
            {
                return updateTimeAdapter.PropertyGridItem.OwnerConfigObject;
            }
            else
            {
                IConfigBase configObject = SubmoduleGranularUtility.GetGranularSubmoduleObject(
                    updateTimeAdapter.PropertyGridItem.ConfigObject,
                    hwcnBasicsFacade);
                updateTimeAdapter.PropertyGridItem.OwnerConfigObject = configObject;
                return configObject;
            }
        }

        /// <summary>
        /// Creates a new <see cref="SharedAccessThinPropertyAdapter"/> instance.
        /// </summary>
        internal static IPropertyAdapter CreateSharedAccessPropertyAdapter(
                    ICoreObject sharedObject,
                    object owner,
                    ICoreObject sharedCPU,
                    bool sharedCapable,
                    IConfigObject headModule)
        {
            // The IO device is found through the head module's first interface submodule and may
            // be null; a null shared CPU gets an empty name.
            var ioDevice = GetIODevice(headModule);
            var sharedCpu = headModule.ConfigObject.HwcnBasicsFacade.GetConfigObject(sharedCPU);
            var sharedCpuName = sharedCPU == null ? String.Empty : AttributeUtilities.GetName(sharedCPU);
            var shareAccessPropertyAdapter = new SharedAccessThinPropertyAdapter(owner, sharedObject, ioDevice, headModule.ConfigObject, sharedCpu, sharedCpuName, sharedCapable);
            return shareAccessPropertyAdapter;
        }

        /// <summary>
        /// Gets the localized UpdateTimeList which can be sent to CPU.
        /// </summary>
        internal static List<NamedValue> GetUpdateTimesModuleGranular(IConfigBase interfaceSubmodule)
        {
            var namedValuesList = new List<NamedValue>();
            List<float> updateTimeList = CheckConsistencyUtility.GetSupportedUpdateTimes(NavigationUtilities.GetIODevice(interfaceSubmodule, null));
            foreach (float t in updateTimeList)
            {
                // Each supported time becomes a NamedValue whose display text and value are the
                // same invariant string; for example, 1.0 becomes "1.000". This is the same
                // "0.000" format ModuleGranularUpdateTimePropertyAdapter builds when it reads a
                // refresh-update-time cell.
                string localizedTimeString = t.ToString("0.000", CultureInfo.InvariantCulture);
                namedValuesList.Add(new NamedValue(localizedTimeString, localizedTimeString));
            }

            return namedValuesList;
        }

        /// <summary>
        /// Remove the submodule-granular controls if the CPU doesn't support it.
        /// Local submodules don't have these options.
        /// </summary>
        /// <remarks>Not the controller interface submodules, so must delete it separately</remarks>
        internal static void RemoveSubmoduleGranularItemsIfNecessary(XmlNode node, IConfigBase interfaceSubmodule,
            string gridIDText, string radioButtonIDText)
        {
            // The grid control is removed whenever it is found; the XPath selects the first
            // Control with this controlId anywhere under a Section's ControlUnit.
            XmlNode oldNode = node.SelectSingleNode(string.Format("descendant::Section//ControlUnit//Control[@controlId='{0}']", gridIDText));
            if (oldNode != null && oldNode.ParentNode != null)
            {
                oldNode.ParentNode.RemoveChild(oldNode);
            }

            // Without a controller interface the radio button is removed as well. With one, it
            // stays only if adjustable update times and multiple IOCRs are supported, and advanced
            // startup mode is supported on both the device interface and the controller interface.
            IConfigObject interfaceController = NavigationUtilities.GetControllerInterfaceOfDeviceInterface(interfaceSubmodule);
            if (interfaceController == null)
            {
                oldNode = node.SelectSingleNode(string.Format("descendant::Section//ControlUnit//Control[@controlId='{0}']", radioButtonIDText));
                if (oldNode != null && oldNode.ParentNode != null)
                {
                    oldNode.ParentNode.RemoveChild(oldNode);
                }
            }
            else if (!SubmoduleGranularUtility.IsMultipleIOCRAdjustableUpdateTimeSupported()
                || !SubmoduleGranularUtility.IsMultipleIOCRsSupported(interfaceSubmodule, interfaceController.ConfigObject)
                || !SubmoduleGranularUtility.IsArAdvancedStartupModeSupported(interfaceSubmodule)
                || !SubmoduleGranularUtility.IsArAdvancedStartupModeSupported(interfaceController.ConfigObject))
            {
                oldNode = node.SelectSingleNode(string.Format("descendant::Section//ControlUnit//Control[@controlId='{0}']", radioButtonIDText));
                if (oldNode != null && oldNode.ParentNode != null)
                {
                    oldNode.ParentNode.RemoveChild(oldNode);
                }
            }
        }

        /// <summary>
        /// Get the minimum update frame out of all submodules
        /// </summary>
        /// <param name="ioDevice">IO-Device</param>
        /// <param name="interfaceSubmodule">Interface submodule</param>
        /// <returns>Minimum update time out of all <see cref="IPnFrameData"/> of all submodules</returns>
        internal static float GetSubmoduleGranularMinimumUpdateTime(IConfigBase ioDevice, IConfigBase interfaceSubmodule)
        {
            // The first module returned seeds the minimum, so the device is expected to have at
            // least one module for the [0] index to succeed.
            var device = NavigationUtilities.GetDevice(ioDevice.CoreObject);
            var submodules = NavigationUtilities.GetModulesOfDevice(ioDevice.HwcnBasicsFacade.GetConfigObject(device));

            long minimumUpdateTime;
            int updateMode;
            CoreAttributeAccess.GetAttribute(submodules[0].ConfigObject.CoreObject, "PnIoSubmoduleUpdateMode", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", out updateMode, 0, false);
            // Mode 0 takes the time from the submodule's frame data, converted by
            // GetSubmoduleGranularUpdateTimeValue; any other mode reads the stored
            // PnIoSubmoduleUpdateTime, with 32 as the default.
            if (updateMode == 0)
            {
                minimumUpdateTime = SubmoduleGranularUtility.GetSubmoduleGranularUpdateTimeValue(SubmoduleGranularUtility.GetSpecificSubmoduleFrameUpdateTime(interfaceSubmodule, submodules[0].ConfigObject.CoreObject, true));
            }
            else
            {
                CoreAttributeAccess.GetAttribute(submodules[0].ConfigObject.CoreObject, "PnIoSubmoduleUpdateTime", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", out minimumUpdateTime, 32L, false);
            }

            // The loop starts at 1 because index 0 already seeded the minimum; for example, times
            // 128, 32 and 64 give 32.
            for (var i = 1; i < submodules.Count; i++)
            {
                CoreAttributeAccess.GetAttribute(submodules[i].ConfigObject.CoreObject, "PnIoSubmoduleUpdateMode", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", out updateMode, 0, false);
                long currentUpdateTime;
                if (updateMode == 0)
                {
                    currentUpdateTime = SubmoduleGranularUtility.GetSubmoduleGranularUpdateTimeValue(SubmoduleGranularUtility.GetSpecificSubmoduleFrameUpdateTime(interfaceSubmodule, submodules[i].ConfigObject.CoreObject, true));
                }
                else
                {
                    CoreAttributeAccess.GetAttribute(submodules[i].ConfigObject.CoreObject, "PnIoSubmoduleUpdateTime", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", out currentUpdateTime, 32L, false);
                }
                if (currentUpdateTime < minimumUpdateTime)
                {
                    minimumUpdateTime = currentUpdateTime;
                }
            }

            return minimumUpdateTime;
        }

        internal static long GetSubmoduleFrameDataScf(IConfigBase interfaceSubmodule, IConfigBase submoduleConfigObject)
        {
            // Takes the send clock factor of the first frame that contains this submodule, and
            // falls back to 32 when no frame matches.
            if (submoduleConfigObject == null)
            {
                throw new ArgumentNullException("submoduleConfigObject");
            }

            var pnFrameDataList = GetPnFrameDataListOfSubmodule(interfaceSubmodule, submoduleConfigObject);

            if (pnFrameDataList.Count == 0)
            {
                return 32L;
            }

            return pnFrameDataList[0].SendClockFactor;
        }

        internal static void UpdateModuleAndSubmoduleAttribute<T>(ICoreObject moduleCoreObject, IHwcnBasicsFacade hwcnBasicsFacade,
            string attributeName, T attributeValue)
        {
            // Collects the granular config objects of the module's submodules, skipping those
            // whose position number is not visible and available, null results and duplicates. The
            // attribute is then written once to each collected object.
            var submodulesList = SharedDeviceUtility.GetSubmodules(moduleCoreObject, false);
            List<IConfigBase> submoduleConfigObjects = new List<IConfigBase>();
            List<int> positionNumberCache = AttributeUtilities.GetVisibleAndAvailablePositionNumbers(moduleCoreObject);

            foreach (ICoreObject submodule in submodulesList)
            {
                IConfigBase submoduleConfigObject = SubmoduleGranularUtility.GetGranularSubmoduleObject(submodule, hwcnBasicsFacade);
                var positionNumber = AttributeUtilities.GetPositionNumber(submodule);
                if (positionNumberCache.Contains(positionNumber)
                    && !submoduleConfigObjects.Contains(submoduleConfigObject)
                    && submoduleConfigObject != null)
                {
                    submoduleConfigObjects.Add(submoduleConfigObject);
                }
            }

            foreach (IConfigBase submoduleConfigObject in submoduleConfigObjects)
            {
                submoduleConfigObject.AttributeAccess.SetAnyAttribute(attributeName, attributeValue);
            }
        }

        /// <summary>
        /// Set the headmodule attributes if the headmodule doesn't own a submodule
        /// </summary>
        /// <param name="moduleContainer">HeadModule</param>
        public static void UpdateHeadmoduleAttributesIfNeeded(IConfigBase moduleContainer, int? newUpdateTimeMode = null)
        {
            // A head module with its own submodule keeps its attributes; otherwise its update
            // mode, default 0, is brought in line with its submodules.
            if (HeadmoduleHasOwnSubmodule(moduleContainer))
            {
                return;
            }

            var attributeAccess = new AttributeAccessCode();
            int headModuleUpdateMode = moduleContainer.AttributeAccess.GetAnyAttribute("PnIoSubmoduleUpdateMode", attributeAccess, 0);

            // Are we called, because an update mode should be synchronized
            if (newUpdateTimeMode.HasValue)
            {
                // When called with a new mode, 0 on both sides needs no change. A new 0 over a
                // head module in mode 1 only resets the mode and leaves the stored time and ratio
                // as they are. Any other new mode recomputes the minimum from the submodules.
                if (newUpdateTimeMode == 0 &&
                    headModuleUpdateMode == 0)
                {
                    return; // we have already the right values
                }

                if (newUpdateTimeMode == 0 &&
                    headModuleUpdateMode == 1)
                {
                    moduleContainer.AttributeAccess.SetAnyAttribute("PnIoSubmoduleUpdateMode", 0); // we don't need to find an new min value, because we need a specific value
                    return;
                }

                // The head module's current mode is passed here, so a head module in mode 0 that
                // has a non-shared mode-0 submodule stays unchanged.
                FindMinUTandSetHeadModuleAttributes(moduleContainer, headModuleUpdateMode);
            }
            else
            {
                // Without a new mode, only a head module already in mode 1 is recomputed; mode 0
                // or any other value is left alone.
                if (headModuleUpdateMode == 0)
                {
                    return; // we have already the right values
                }
                if (headModuleUpdateMode == 1)
                {
                    FindMinUTandSetHeadModuleAttributes(moduleContainer, headModuleUpdateMode);
                }
            }
        }

        /// <summary>
        /// Check if the headModule own a submodule
        /// </summary>
        /// <param name="headModule">THe ConfigObject</param>
        /// <returns></returns>
        private static bool HeadmoduleHasOwnSubmodule(IConfigBase headModule)
        {
            // True only when the head module has exactly two elements and one that is not an
            // interface submodule has IoType 64; any other element count returns false at once.
            var headmoduleChildren = NavigationUtilities.GetElements(headModule);
            if (headmoduleChildren.Count != 2)
            {
                return false;
            }
            foreach (IConfigObject headmoduleChild in headmoduleChildren)
            {
                if (DeviceItemType.IsInterfaceSubmodule(headmoduleChild))
                {
                    // Interface submodules are passed over, so the other element decides the
                    // result.
                    continue;
                }
                var ioType = headmoduleChild.AttributeAccess.GetAnyAttribute("IoType", new AttributeAccessCode(), 0);
                if (ioType == 64)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Find and then Set the minimum UpdateTime out of all Submodules(asynchronous or shared)
        /// </summary>
        private static void FindMinUTandSetHeadModuleAttributes(IConfigBase headModule, int headModuleUpdateMode)
        {
            // Starting at long.MaxValue lets the first non-shared submodule set the minimum; the
            // ratio, default 1, is read from whichever submodule holds the current minimum.
            long minUpdateTime = long.MaxValue;
            int localReductionRatio = 0;
            var localReductionCalculated = false;
            foreach (IConfigObject submodule in NavigationUtilities.GetSubModules(headModule))
            {
                uint sharedAssignment;
                CoreAttributeAccess.GetAttribute(submodule.ConfigObject.CoreObject, "SharedIoAssignment", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", out sharedAssignment, 0u, false);
                // Submodules whose SharedIoAssignment is 1 are left out of the search.
                if (sharedAssignment != 1u)
                {
                    int updateMode;
                    CoreAttributeAccess.GetAttribute(submodule.ConfigObject.CoreObject, "PnIoSubmoduleUpdateMode", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", out updateMode, 0, false);
                    // If the head module is in mode 0 and any non-shared submodule is too, the
                    // method stops without writing anything.
                    if (updateMode == 0 && headModuleUpdateMode == 0)
                    {
                        return;
                    }
                    long currentUpdateTime;
                    CoreAttributeAccess.GetAttribute(submodule.ConfigObject.CoreObject, "PnIoSubmoduleUpdateTime", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", out currentUpdateTime, 32L, false);
                    // Strict less-than keeps the earlier submodule on ties; for example, times 64,
                    // 32 and 32 take the ratio from the second submodule.
                    if (currentUpdateTime < minUpdateTime)
                    {
                        localReductionCalculated = true;
                        minUpdateTime = currentUpdateTime;
                        CoreAttributeAccess.GetAttribute(submodule.ConfigObject.CoreObject, "PnIoSubmoduleLocalReductionRatio", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", out localReductionRatio, 1, false);
                    }
                }
            }

            // Nothing is written unless some submodule lowered the minimum; otherwise the head
            // module is set to mode 1 with the minimum time and that submodule's ratio.
            if (localReductionCalculated)
            {
                headModule.AttributeAccess.SetAnyAttribute("PnIoSubmoduleUpdateMode", 1);
                headModule.AttributeAccess.SetAnyAttribute("PnIoSubmoduleUpdateTime", minUpdateTime);
                headModule.AttributeAccess.SetAnyAttribute("PnIoSubmoduleLocalReductionRatio", localReductionRatio);
            }
        }

        private static IConfigBase GetIODevice(IConfigObject headmodule)
        {
            // The collection is disposed after use; the first interface submodule decides the IO
            // device, and null is returned when there is none or when it has no IO device.
            using (ICoreObjectCollection interfaceSubmodules = NavigationUtilities.GetInterfaceSubmodules(headmodule.ConfigObject.CoreObject))
            {
                if (interfaceSubmodules != null && interfaceSubmodules.Count > 0)
                {
                    ICoreObject ioDevice = NavigationUtilities.GetIODevice(interfaceSubmodules[0], null);
                    if (ioDevice != null)
                    {
                        return headmodule.ConfigObject.HwcnBasicsFacade.GetConfigObject(ioDevice);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Get the PnFrameData-List for a submodule
        /// </summary>
        /// <param name="interfaceSubmodule">The current interface submodule (controller)</param>
        /// <param name="submoduleConfigObject"></param>
        /// <returns></returns>
        private static List<IPnFrameData> GetPnFrameDataListOfSubmodule(IConfigBase interfaceSubmodule, IConfigBase submoduleConfigObject)
        {
            // Frames are matched by the hash codes of the core object ids, not by the ids
            // themselves; a submodule hash of 0 takes every frame of this controller.
            var submoduleCoreId = submoduleConfigObject.CoreObject.Id.GetHashCode();
            // The device interface needs a controller interface, because its ConfigObject is used
            // without a null check.
            var interfaceController = NavigationUtilities.GetControllerInterfaceOfDeviceInterface(interfaceSubmodule);
            var ioController = NavigationUtilities.GetIOController(interfaceController.ConfigObject.CoreObject);
            var ioControllerCoreId = ioController.Id.GetHashCode();
            List<IPnFrameData> pnFrameDataList = new List<IPnFrameData>();
            var frameListGroupedByController = AttributeUtilities.GetPnFrameList(interfaceController);

            // A missing frame list gives an empty result, as does a controller that is absent from
            // the grouped frames.
            if (frameListGroupedByController == null)
            {
                return pnFrameDataList;
            }
            List<IPnFrameData> frameListForThisController;
            // The grouped frames are keyed by the IO controller's id hash; with a submodule hash
            // of 0, the stored list itself is returned rather than a copy.
            if (frameListGroupedByController.TryGetValue(ioControllerCoreId, out frameListForThisController))
            {
                if (submoduleCoreId == 0)
                {
                    pnFrameDataList = frameListForThisController;
                }
                else
                {
                    // Otherwise only frames whose CoreIds contain the submodule's hash are kept.
                    var frameDataQuery = frameListForThisController.Where(frameData => frameData.CoreIds.Contains(submoduleCoreId));
                    pnFrameDataList.AddRange(frameDataQuery);
                }
            }

            return pnFrameDataList;
        }

        /// <summary>
        /// Build the hierarchy of shared access object
        /// </summary>
        /// <param name="sharedObject"></param>
        private static void BuildHierarchy(SharedAccessObjectWrapper sharedObject)
        {
            // Adds a child for each submodule whose position number is visible and available,
            // links its Parent and descends into it; the recursion ends at objects that have no
            // such submodules.
            var positionNumberCache = AttributeUtilities.GetVisibleAndAvailablePositionNumbers(sharedObject.SharedAccessObject);
            var allSubmodules = SharedDeviceUtility.GetSubmodules(sharedObject.SharedAccessObject, true);
            foreach (ICoreObject submodule in allSubmodules)
            {
                var positionNumber = AttributeUtilities.GetPositionNumber(submodule);
                if (positionNumberCache.Contains(positionNumber))
                {
                    var accessObject = new SharedAccessObjectWrapper(submodule);
                    sharedObject.Children.Add(accessObject);
                    accessObject.Parent = sharedObject;
                    BuildHierarchy(accessObject);
                }
            }
        }
    }
}

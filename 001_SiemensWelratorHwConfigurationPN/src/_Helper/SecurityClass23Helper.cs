/*
 * Decides whether PN security class 2 or 3 applies to interface submodules and connected devices,
 * and enlarges frame data lengths to match. The two extension checks read attributes from the
 * parent of the object they are given, and each is gated by its own feature flag. The two
 * AddSecurityDataLength variants use these checks to collect the matching IO devices of every
 * controller, then add 24 to the DataLength of those devices' frames. The IsConnectedIod methods
 * first require the controller to support class 2 or 3, then scan the devices' head modules and
 * stop at the first match.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Siemens.Automation.Features;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Core.Model;
using Siemens.Welrator.HwConfiguration.Core.Model.Hierarchy;
using Siemens.Welrator.HwConfiguration.Itf.Subtypes;
using Siemens.Welrator.HwConfiguration.PNFunctions.nIOCR.Logic;
using Siemens.Welrator.HwConfiguration.Model;
using SecurityClass = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.SecurityClass;
namespace Siemens.Welrator.HwConfiguration.PNFunctions._Helper
{
    /// <summary>
    /// This class contains helper methods for security class 2 and 3 independent of the
    /// technological unit.
    /// </summary>
    public static class SecurityClass23Helper
    {
        #region Methods
        /// <summary>
        /// Gets whether a security class for controller-device-connection is selected.
        /// </summary>
        public static bool IsSecurityClass23Selected(this IConfigBase deviceInterfaceSubmodule)
        {
            // When the feature flag is off, the result is false and no attribute is read.
            if (!FeatureSet.Current.IsEnabled(
                "Hwcn-PnFunctions-SecurityClass2-SecurityClass3"))
                return false;
            // The attribute is read from the parent of the given submodule. If the submodule, its
            // link access or its parent is null, the chain yields null, and GetValueOrDefault
            // turns that into 0 before the cast. A failed read also yields the default 0.
            var selectedPnSecurityClass = (SecurityClass)(deviceInterfaceSubmodule?.LinkAccess?.ParentObject?.AttributeAccess.GetAnyAttribute<uint>
                                                                                          ("SelectedPnSecurityClass",
                                                                                           new AttributeAccessCode(), 0)).GetValueOrDefault();

            // Only the three listed classes count as selected; every other value falls through to
            // false.
            switch (selectedPnSecurityClass)
            {
                case SecurityClass.SecurityClass2:
                case SecurityClass.SecurityClass3Prepared:
                case SecurityClass.SecurityClass3:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Gets whether the security class 2/3 state is activated in engineering
        /// </summary>
        public static bool IsSecurityClass23Activated(this IConfigBase deviceInterfaceSubmodule)
        {
            // This works like IsSecurityClass23Selected but uses a separate engineering feature
            // flag and reads a bool flag instead of the class value. A null submodule, link access
            // or parent gives false through GetValueOrDefault.
            if (!FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-SecurityClass2-SecurityClass3-Engineering"))
                return false;
            // Indicates whether Security Class functionality is activated for the module.
            bool IsPnSecurityClass23DecentralActivated = (deviceInterfaceSubmodule?.LinkAccess?.ParentObject?.AttributeAccess.GetAnyAttribute<bool>
                                                                                ("IsPnSecurityClass2And3DecentralActivated", new AttributeAccessCode(), false)).GetValueOrDefault();
            return IsPnSecurityClass23DecentralActivated;
        }

        /// <summary>
        /// Get whether the module supports security class 2.
        /// </summary>
        public static bool IsSecurityClass2Supported(IConfigBase submodule)
        {
            // Unlike the two extension methods, this method throws on a null argument.
            if (submodule == null)
                throw new ArgumentNullException(nameof(submodule));
            // The access code is never inspected, so a missing attribute reads as false, the same
            // as an explicit false.
            var attributeAccessCode = new AttributeAccessCode();
            return submodule.AttributeAccess.GetAnyAttribute<bool>("PnSecurityClass2Supported", attributeAccessCode, false);
        }

        /// <summary>
        /// Get whether the module supports security class 3.
        /// </summary>
        public static bool IsSecurityClass3Supported(IConfigBase submodule)
        {
            if (submodule == null)
                throw new ArgumentNullException(nameof(submodule));

            // The same rule holds as for class 2: a missing PnSecurityClass3Supported attribute
            // reads as false.
            var attributeAccessCode = new AttributeAccessCode();
            return submodule.AttributeAccess.GetAnyAttribute<bool>("PnSecurityClass3Supported", attributeAccessCode, false);
        }

        /// <summary>
        /// Method to add the SecurityDataLength for frames having "Security Class 3".
        /// </summary>
        public static void AddSecurityDataLength(IDictionary<IConfigBase, ICollection<IPnFrameData>> allPnFrames, IList<IConfigBase> controllerInterfaceSubmodules, bool isPnPlanner)
        {
            if (controllerInterfaceSubmodules == null)
                throw new ArgumentNullException(nameof(controllerInterfaceSubmodules));
            // Holds the hash codes of the core object Ids of the matching devices; a frame matches
            // when its CoreId equals one of these values. A device reached through two controllers
            // is added twice, which changes nothing, because each frame is tested once with
            // Contains.
            List<int> securityClass3Devices = new List<int>();

            foreach (IConfigBase controllerInterfaceSubmodule in controllerInterfaceSubmodules)
            {
                foreach (IConfigBase connectedDevice in NavigationUtilities.GetIoDevicesOfIoController(NavigationUtilities.GetIOController(controllerInterfaceSubmodule)))
                {
                    // The device's parent is passed in, and IsSecurityClass23Selected reads from
                    // that object's parent in turn, so the security class comes from two levels
                    // above the device.
                    if (connectedDevice.LinkAccess.ParentObject.IsSecurityClass23Selected())
                    {
                        int key = connectedDevice.CoreObject.Id.GetHashCode();
                        securityClass3Devices.Add(key);
                    }
                }
            }

            // A null frame dictionary throws only here, after all controllers have been navigated.
            if (allPnFrames == null)
                throw new ArgumentNullException(nameof(allPnFrames));
            foreach (ICollection<IPnFrameData> frames in allPnFrames.Values)
            {
                foreach (IPnFrameData frame in frames)
                {
                    var f = frame;
                    // Frames are changed in place through their references, so the dictionary's
                    // frames carry the new length; calling the method twice adds the amount twice.
                    if (securityClass3Devices.Contains(frame.CoreId))
                    {
                        // In planner mode every matching frame grows; otherwise only RT_Class3
                        // frames do. For example, a matching RT_Class3 frame with DataLength 40
                        // becomes 64.
                        if (isPnPlanner || (frame.FrameClass == FrameClass.RT_Class3))
                            f.DataLength = f.DataLength + 24;
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as AddSecurityDataLength, but a device is chosen when
        /// IsSecurityClass23Activated is true for its parent, so the engineering activation flag
        /// decides instead of the selected class.
        /// </summary>
        public static void AddSecurityDataLengthSecurityActivated(IDictionary<IConfigBase, ICollection<IPnFrameData>> allPnFrames, IList<IConfigBase> controllerInterfaceSubmodules, bool isPnPlanner)
        {
            if (controllerInterfaceSubmodules == null)
                throw new ArgumentNullException(nameof(controllerInterfaceSubmodules));
            List<int> securityClass3Devices = new List<int>();

            foreach (IConfigBase controllerInterfaceSubmodule in controllerInterfaceSubmodules)
            {
                foreach (IConfigBase connectedDevice in NavigationUtilities.GetIoDevicesOfIoController(NavigationUtilities.GetIOController(controllerInterfaceSubmodule)))
                {
                    // As above, the check is called on the device's parent and reads the flag one
                    // level further up.
                    if (connectedDevice.LinkAccess.ParentObject.IsSecurityClass23Activated())
                    {
                        int key = connectedDevice.CoreObject.Id.GetHashCode();
                        securityClass3Devices.Add(key);
                    }
                }
            }

            if (allPnFrames == null)
                throw new ArgumentNullException(nameof(allPnFrames));
            foreach (ICollection<IPnFrameData> frames in allPnFrames.Values)
            {
                foreach (IPnFrameData frame in frames)
                {
                    var f = frame;
                    if (securityClass3Devices.Contains(frame.CoreId))
                    {
                        if (isPnPlanner || (frame.FrameClass == FrameClass.RT_Class3))
                            f.DataLength = f.DataLength + 24;
                    }
                }
            }
        }

        /// <summary>
        /// Gets whether the protection mode of any connected Iodevice is set
        /// </summary>
        public static bool IsConnectedIodProtectionModeSet(IConfigBase ioController, IConfigObjectCollection connectedDevices)
        {
            // A null device collection returns false before the controller is checked, so a null
            // controller throws only when a device collection is given.
            if (connectedDevices == null)
                return false;
            // Devices are inspected only when the controller supports class 2 or 3; otherwise the
            // result is false even if a device has a class set.
            if (SecurityClass23Helper.IsSecurityClass2Supported(ioController) || SecurityClass23Helper.IsSecurityClass3Supported(ioController))
            {
                foreach (var device in connectedDevices)
                {
                    // Any non-zero SelectedPnSecurityClass on a device's head module counts as
                    // set, and the first such device ends the scan; an empty collection returns
                    // false.
                    if (NavigationUtilities.GetHeadmodule((IConfigObject)device).ConfigObject.AttributeAccess.
                        GetAnyAttribute<uint>("SelectedPnSecurityClass", new AttributeAccessCode(), 0) != 0x0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gets whether the securiy state of any connected Iodevice is activated
        /// </summary>
        public static bool IsConnectedIodSecurityActivated(IConfigBase ioController, IConfigObjectCollection connectedDevices)
        {
            if (connectedDevices == null)
                return false;
            // The null and controller-support rules here are the same as in the protection mode
            // check.
            if (SecurityClass23Helper.IsSecurityClass2Supported(ioController) || SecurityClass23Helper.IsSecurityClass3Supported(ioController))
            {
                foreach (var device in connectedDevices)
                {
                    // The first activated device ends the search.
                    if (NavigationUtilities.GetHeadmodule((IConfigObject)device).ConfigObject.AttributeAccess.
                        GetAnyAttribute<bool>("IsPnSecurityClass2And3DecentralActivated", new AttributeAccessCode(), false))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Overload for a non-generic ICollection. Each element is cast to IConfigObject, so an
        /// element of another type raises InvalidCastException.
        /// </summary>
        public static bool IsConnectedIodSecurityActivated(IConfigBase ioController, ICollection connectedDevices)
        {
            if (connectedDevices == null)
                return false;
            if (SecurityClass23Helper.IsSecurityClass2Supported(ioController) || SecurityClass23Helper.IsSecurityClass3Supported(ioController))
            {
                foreach (var device in connectedDevices)
                {
                    // As in the other overload, the first activated device ends the search.
                    if (NavigationUtilities.GetHeadmodule((IConfigObject)device).ConfigObject.AttributeAccess.
                        GetAnyAttribute<bool>("IsPnSecurityClass2And3DecentralActivated", new AttributeAccessCode(), false))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Non-generic counterpart of the IConfigObjectCollection overload above, with the same
        /// null, controller-support and non-zero rules.
        /// </summary>
        public static bool IsConnectedIodProtectionModeSet(IConfigBase ioController, ICollection connectedDevices)
        {
            if (connectedDevices == null)
                return false;
            if (SecurityClass23Helper.IsSecurityClass2Supported(ioController) || SecurityClass23Helper.IsSecurityClass3Supported(ioController))
            {
                foreach (var device in connectedDevices)
                {
                    if (NavigationUtilities.GetHeadmodule((IConfigObject)device).ConfigObject.AttributeAccess.
                        GetAnyAttribute<uint>("SelectedPnSecurityClass", new AttributeAccessCode(), 0) != 0x0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion Methods
    }
}

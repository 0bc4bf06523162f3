/*
 * Static helpers for IM ACF code. One logs check-consistency messages with the device and
 * subdevice names placed before the caller's parameters. One finds the container recorded on a
 * paste item chain. One walks parent links up to the owning device.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Im
{
    internal static class ImHelper
    {
        private static string DefaultFeedbackServiceId { get { return "ImFeedback"; } }

        /// <summary>
        /// Sets the subdevice/module check consistency message. Use to log messages with device/subdevice name as first two parameters.
        /// </summary>
        internal static void SetCheckConsistencyMessage(IConfigBase configObject, ICheckConsistencyMethodData data, string messageId, params string[] parameters)
        {
            string deviceName = AttributeUtilities.GetName(ImHelper.GetDevice(configObject));
            string subdeviceName = AttributeUtilities.GetName(configObject);
            // Example: parameters ["a", "b"] become [deviceName, subdeviceName, "a", "b"]. With no
            // params arguments the array is empty, so only an explicit null skips the append.
            object[] convertedParameters = new object[] { deviceName, subdeviceName };
            if (parameters != null)
            {
                int deviceLength = convertedParameters.Length;
                Array.Resize(ref convertedParameters, deviceLength + parameters.Length);
                parameters.CopyTo(convertedParameters, deviceLength);
            }

            // Every message goes to the "ImFeedback" service id, attached to the given config
            // object.
            data.Log(configObject, DefaultFeedbackServiceId, messageId, new MessageCellParameters(null, string.Empty, false, convertedParameters), null);
        }

        internal static IConfigBase GetContainerFromActionDataPasteItem(IActionDataItem firstItem, IConfigBase currentConfigObject)
        {
            if (currentConfigObject == null)
            {
                throw new ArgumentNullException("currentConfigObject");
            }
            IConfigBase ret = null;
            IActionDataPasteItem item = firstItem as IActionDataPasteItem;
            // Walks the chain through Next. The walk stops at the end, or at the first item that
            // is not a paste item.
            while (item != null)
            {
                // An item matches when either its source or its target refers to the same
                // underlying config object. The first match decides the result.
                if ((item.Source != null && item.Source.ConfigObject == currentConfigObject.ConfigObject) || (item.Target != null && item.Target.ConfigObject == currentConfigObject.ConfigObject))
                {
                    object container = item.CustomArguments["Container"];
                    if (container == null)
                    {
                        // A "Container" entry can be missing, an IConfigBase used directly, or an
                        // IActionDataItem whose Target is used. Any other kind of entry gives
                        // null.
                        break;
                    }
                    ret = container as IConfigBase;
                    if (ret != null)
                    {
                        break;
                    }
                    IActionDataItem astDataItem = container as IActionDataItem;
                    if (astDataItem == null)
                    {
                        break;
                    }
                    ret = astDataItem.Target;
                    break;
                }
                item = item.Next as IActionDataPasteItem;
            }

            return ret;
        }
                               
        /// <summary>
        /// Retrieves the device that contains the given device item
        /// </summary>
        /// <returns>The device, or null if no device item is given</returns>
        internal static IConfigBase GetDevice(IConfigBase deviceItem)
        {
            // A null input is returned as null. A device passed in is returned unchanged.
            if (deviceItem != null)
            {
                while (!deviceItem.IsTypeOf(ConfigDeviceData.FullName, true))
                {
                    deviceItem = deviceItem.LinkAccess.ParentObject;
                }
            }
            return deviceItem;
        }
    }
}

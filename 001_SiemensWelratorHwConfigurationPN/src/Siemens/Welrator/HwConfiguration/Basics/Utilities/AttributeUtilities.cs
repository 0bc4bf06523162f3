using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>Reads and writes the attributes of configuration objects that many parts ask for.</summary>
    public static class AttributeUtilities
    {
        /// <summary>The object's name; empty when it has none.</summary>
        public static string GetName(this IConfigBase configObject)
        {
            return configObject.AttributeAccess.GetAnyAttribute("Name", new AttributeAccessCode(), string.Empty);
        }

        /// <summary>The object's position (slot or subslot) in its container; -1 when it has none.</summary>
        public static int GetPositionNumber(this IConfigBase configObject)
        {
            return configObject.AttributeAccess.GetAnyAttribute("PositionNumber", new AttributeAccessCode(), -1);
        }

        public static int GetPositionNumber(this ICoreObject coreObject)
        {
            return GetPositionNumber(coreObject.GetConfigObject());
        }

        /// <summary>How the PROFINET interface works (IO controller, IO device ...), as its attribute holds it.</summary>
        public static PnIoOperatingMode GetOperatingMode(this IConfigBase configObject)
        {
            return (PnIoOperatingMode)configObject.AttributeAccess.GetAnyAttribute("PnIoOperatingMode", new AttributeAccessCode(), 0U);
        }

        /// <summary>The PROFINET subslot number of the submodule; 0 when it has none.</summary>
        public static int GetPnSubslotNumber(this IConfigBase configObject)
        {
            return configObject.AttributeAccess.GetAnyAttribute("PnSubslotNumber", new AttributeAccessCode(), 0);
        }

        public static T GetAnyAttribute<T>(this IConfigBase configObject, string name, T defaultValue)
        {
            return configObject.AttributeAccess.GetAnyAttribute(name, new AttributeAccessCode(), defaultValue);
        }

        public static T GetAnyAttribute<T>(this IConfigBase configObject, string name, AttributeAccessCode accessCode, T defaultValue)
        {
            return configObject.AttributeAccess.GetAnyAttribute(name, accessCode, defaultValue);
        }

        public static AttributeAccessCode SetAnyAttribute<T>(this IConfigBase configObject, string name, T value)
        {
            return configObject.AttributeAccess.SetAnyAttribute(name, value);
        }
        /// <summary>The core object's name; empty when it has none.</summary>
        public static string GetName(ICoreObject coreObject)
        {
            return coreObject?.GetName() ?? string.Empty;
        }

        /// <summary>The submodule's name after the name of the module it lies in: "Module\Submodule".</summary>
        public static string GetSubmoduleNameWithContainer(this IConfigBase submodule)
        {
            return submodule == null ? string.Empty : GetSubmoduleNameWithContainer(submodule.CoreObject);
        }

        public static string GetSubmoduleNameWithContainer(ICoreObject submodule)
        {
            ICoreObject module = NavigationUtilities.GetModule(submodule);
            return module == null ? GetName(submodule) : GetName(module) + "\\" + GetName(submodule);
        }

        /// <summary>The submodule's name after its station's and its module's: "Station\Module\Submodule".</summary>
        public static string GetSubmoduleNameWithContainerAndStation(IConfigBase submodule)
        {
            return submodule == null ? string.Empty : GetSubmoduleNameWithContainerAndStation(submodule.CoreObject);
        }

        public static string GetSubmoduleNameWithContainerAndStation(this ICoreObject submodule)
        {
            ICoreObject device = NavigationUtilities.GetDeviceFromDeviceItem(submodule);
            string name = GetSubmoduleNameWithContainer(submodule);
            return device == null ? name : GetName(device) + "\\" + name;
        }

        /// <summary>The attribute of the named attribute set of the object; null when the object has no such set or attribute.</summary>
        public static object GetAttribute(this ICoreObject coreObject, string attributeSetName, string attributeName)
        {
            Type setType = FindType(attributeSetName);
            IAttributeSet set = setType == null ? null : coreObject?.GetAttributeSet(setType, false);
            if (set == null)
            {
                return null;
            }
            if (set is IGenericAttributeSet generic)
            {
                return generic.GetAttribute(attributeName);
            }
            PropertyInfo property = setType.GetProperty(attributeName) ?? set.GetType().GetProperty(attributeName);
            return property?.GetValue(set, null);
        }

        public static T GetAttribute<T>(this ICoreObject coreObject, string attributeSetName, string attributeName)
        {
            object value = GetAttribute(coreObject, attributeSetName, attributeName);
            return value is T typed ? typed : default(T);
        }

        public static object GetAttribute(IConfigBase configObject, string attributeSetName, string attributeName)
        {
            return GetAttribute(configObject?.CoreObject, attributeSetName, attributeName);
        }

        public static T GetAttribute<T>(IConfigBase configObject, string attributeSetName, string attributeName)
        {
            return GetAttribute<T>(configObject?.CoreObject, attributeSetName, attributeName);
        }

        /// <summary>The attribute of the object's type (as the meta data gives it); <paramref name="defaultValue"/> when the type has none.</summary>
        public static T GetTypeAttribute<T>(this IHwcnMetaService metaService, IConfigBase configObject, string name, T defaultValue)
        {
            ITypeAttributeInfo info = configObject?.AttributeAccess.GetTypeAttribute(name);
            if (info == null)
            {
                return defaultValue;
            }
            if (typeof(T) == typeof(string))
            {
                return info.GetValueAsString(out string text) ? (T)(object)text : defaultValue;
            }
            return info.GetValueAsInt32(out int number) ? (T)Convert.ChangeType(number, typeof(T), CultureInfo.InvariantCulture) : defaultValue;
        }

        public static T GetTypeAttribute<T>(this IHwcnMetaService metaService, ICoreObject coreObject, string attributeName, T defaultValue)
        {
            return GetTypeAttribute(metaService, coreObject?.GetConfigObject(), attributeName, defaultValue);
        }

        /// <summary>The send clock factor the interface works with now (set while the sync domain is calculated).</summary>
        public static long GetTransientPnSendClockFactor(this IConfigBase interfaceSubmodule, long defaultValue = 32)
        {
            return interfaceSubmodule == null
                ? defaultValue
                : interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnSendClockFactorTransient", new AttributeAccessCode(), defaultValue);
        }

        public static AttributeAccessCode SetTransientPnSendClockFactor(this IConfigBase interfaceSubmodule, long sendClockFactor)
        {
            return interfaceSubmodule.AttributeAccess.SetAnyAttribute("PnSendClockFactorTransient", sendClockFactor);
        }

        /// <summary>An update time in milliseconds as the dialogs show it: invariant, with a dot and up to five decimals (e.g. "0.25", "2.0").</summary>
        public static string GetUpdateTimeFormatted(this float updateTime)
        {
            return updateTime.ToString("0.0####", CultureInfo.InvariantCulture);
        }

        /// <summary>The operating mode bits of the interface: 1 IO controller, 2 IO device.</summary>
        private static uint GetOperatingModeBits(IConfigBase interfaceSubmodule)
        {
            return interfaceSubmodule?.AttributeAccess.GetAnyAttribute("PnIoOperatingMode", new AttributeAccessCode(), 0U) ?? 0U;
        }

        public static bool IsControllerInterfaceSubmodule(this IConfigBase interfaceSubmodule)
        {
            return (GetOperatingModeBits(interfaceSubmodule) & 1U) != 0;
        }

        public static bool IsDeviceInterfaceSubmodule(IConfigBase interfaceSubmodule)
        {
            return (GetOperatingModeBits(interfaceSubmodule) & 2U) != 0;
        }

        /// <summary>Whether the interface of a CPU or CP works as an IO device (an I-device), not the interface of a head module.</summary>
        public static bool IsIDevice(this IConfigBase interfaceSubmodule)
        {
            if (!IsDeviceInterfaceSubmodule(interfaceSubmodule))
            {
                return false;
            }
            DeviceItemType owner = DeviceItemType.Get(NavigationUtilities.GetModule(interfaceSubmodule.CoreObject));
            return (owner.Cpu || owner.Cp) && !owner.Headmodule;
        }

        /// <summary>Whether the interface's PDEV (its ports and interface submodule) is parameterised by the IO controller it is assigned to.</summary>
        public static bool IsDecentralPDEV(this IConfigBase interfaceSubmodule)
        {
            return interfaceSubmodule != null && interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnPdevParametrizationDecentral", new AttributeAccessCode(), 0U) != 0;
        }

        /// <summary>Whether the object is an interface submodule with a PROFINET operating mode.</summary>
        public static bool IsPnInterfaceSubmodule(this IConfigBase configObject)
        {
            return DeviceItemType.IsInterfaceSubmodule(configObject) && GetOperatingModeBits(configObject) != 0;
        }

        public static string GetFwVersion(IConfigBase configObject)
        {
            return configObject?.AttributeAccess.GetAnyAttribute("FwVersion", new AttributeAccessCode(), string.Empty) ?? string.Empty;
        }

        public static string GetOrderNumber(IConfigBase configObject)
        {
            return configObject?.AttributeAccess.GetAnyAttribute("OrderNumber", new AttributeAccessCode(), string.Empty) ?? string.Empty;
        }

        public static string GetTypeName(IConfigBase configObject)
        {
            return configObject?.AttributeAccess.GetAnyAttribute("TypeName", new AttributeAccessCode(), string.Empty) ?? string.Empty;
        }

        /// <summary>Reads major and minor of a firmware version such as "V2.1" or "2.1.3"; 0 for a part that is missing or not a number.</summary>
        public static void ParseFwVersion(string fwVersion, out int major, out int minor)
        {
            major = 0;
            minor = 0;
            if (string.IsNullOrEmpty(fwVersion))
            {
                return;
            }
            string[] parts = fwVersion.TrimStart('V', 'v').Split('.');
            int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out major);
            if (parts.Length > 1)
            {
                int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out minor);
            }
        }

        /// <summary>The position number of the rack the device item lies in (0 for the central rack); -1 when it lies in none.</summary>
        public static int GetRackNr(ICoreObject deviceItem)
        {
            ICoreObject rack = NavigationUtilities.GetRack(deviceItem);
            Siemens.Welrator.HwConfiguration.Model.IDeviceItemData position = rack?.GetAttributeSet(typeof(Siemens.Welrator.HwConfiguration.Model.IDeviceItemData), false) as Siemens.Welrator.HwConfiguration.Model.IDeviceItemData;
            return position?.PositionNumber ?? -1;
        }

        /// <summary>The slots the rack offers, from its "AvailablePositionNumbers" (e.g. "1;3;5;7-9;").</summary>
        public static IList<int> GetAvailablePositionNumbers(IConfigBase rack)
        {
            return ParsePositionNumbers(rack?.AttributeAccess.GetAnyAttribute("AvailablePositionNumbers", new AttributeAccessCode(), string.Empty));
        }

        /// <summary>The slots of the rack that are not shown, from its "InvisiblePositionNumbers" (e.g. "1-32;4096").</summary>
        public static IList<int> GetInvisiblePositionNumbers(IConfigBase rack)
        {
            return ParsePositionNumbers(rack?.AttributeAccess.GetAnyAttribute("InvisiblePositionNumbers", new AttributeAccessCode(), string.Empty));
        }

        public static IList<int> GetVisibleAndAvailablePositionNumbers(IConfigBase rack)
        {
            IList<int> invisible = GetInvisiblePositionNumbers(rack);
            return GetAvailablePositionNumbers(rack).Where(position => !invisible.Contains(position)).ToList();
        }

        /// <summary>The lowest slot the rack offers; -1 when it offers none.</summary>
        public static int GetLowestAvailablePositionNumber(IConfigBase rack)
        {
            IList<int> positions = GetAvailablePositionNumbers(rack);
            return positions.Count == 0 ? -1 : positions.Min();
        }

        /// <summary>The highest slot the rack offers; -1 when it offers none.</summary>
        public static int GetHighestAvailablePositionNumber(IConfigBase rack)
        {
            IList<int> positions = GetAvailablePositionNumbers(rack);
            return positions.Count == 0 ? -1 : positions.Max();
        }

        /// <summary>The PROFINET station (device) number of the IO device; -1 when it has none.</summary>
        public static int GetFirstPnStationNumber(this IConfigBase ioDevice)
        {
            return ioDevice == null ? -1 : ioDevice.AttributeAccess.GetAnyAttribute("PnStationNumber", new AttributeAccessCode(), -1);
        }

        /// <summary>The kind of the node (its "NodeType"); -1 when it has none.</summary>
        public static int GetNodeType(this IConfigBase node)
        {
            return node == null ? -1 : node.AttributeAccess.GetAnyAttribute("NodeType", new AttributeAccessCode(), -1);
        }

        /// <summary>The PDEV model the interface supports ("PnPdevSupportedModel"); 0 when it supports none.</summary>
        public static uint GetPnPdevSupportedModel(this IConfigBase interfaceSubmodule)
        {
            return interfaceSubmodule == null ? 0U : interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnPdevSupportedModel", new AttributeAccessCode(), 0U);
        }

        /// <summary>The name of the project the object belongs to; empty when there is none.</summary>
        public static string GetProjectName(ICoreObject coreObject)
        {
            ICoreObject project = coreObject;
            while (project?.GetParent() != null)
            {
                project = project.GetParent();
            }
            return GetName(project);
        }

        /// <summary>The isochronous synchronization mode of the interface ("PnIsoSynchronizationMode"); 0 when it has none.</summary>
        public static int GetPnIsoSynchronizationMode(this ICoreObject interfaceSubmodule)
        {
            IConfigObject configObject = ConfigObjectOf(interfaceSubmodule);
            return configObject == null ? 0 : configObject.AttributeAccess.GetAnyAttribute("PnIsoSynchronizationMode", new AttributeAccessCode(), 0);
        }

        /// <summary>The configuration object of the core object, through the facade its working context loads; null without one.</summary>
        private static IConfigObject ConfigObjectOf(ICoreObject coreObject)
        {
            IWorkingContext workingContext = (coreObject?.Context as IDlc)?.WorkingContext;
            IHwcnBasicsFacade facade = workingContext?.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade;
            return facade?.GetConfigObject(coreObject);
        }

        /// <summary>Reads a list of positions such as "1;3;5;7-9;" (single numbers and ranges, separated by ';').</summary>
        private static IList<int> ParsePositionNumbers(string text)
        {
            List<int> positions = new List<int>();
            if (string.IsNullOrEmpty(text))
            {
                return positions;
            }
            foreach (string part in text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] range = part.Split('-');
                if (int.TryParse(range[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int first))
                {
                    int last = first;
                    if (range.Length > 1 && !int.TryParse(range[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out last))
                    {
                        last = first;
                    }
                    for (int position = first; position <= last; position++)
                    {
                        positions.Add(position);
                    }
                }
            }
            return positions;
        }

        private static Type FindType(string fullName)
        {
            if (string.IsNullOrEmpty(fullName))
            {
                return null;
            }
            return Type.GetType(fullName, false)
                   ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName, false)).FirstOrDefault(t => t != null);
        }
    }
}

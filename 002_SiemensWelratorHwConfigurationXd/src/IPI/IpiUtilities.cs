/*
 * Static helpers for importing IPI proxy data into the hardware configuration. They serialize
 * attribute dictionaries into blobs and read them back from an object's expando attributes, build
 * attribute names, and navigate from CPUs and devices to racks, CPs and interface submodules. They
 * also create proxy targets, racks and modules through the hardware facade. A group of methods
 * keeps the ';'-separated AvailablePositionNumbers text: the membership check, the parser for
 * single numbers and ranges, and the sorted rewrite all split on the same two separator constants.
 * Compatibility checks compare order number, firmware version and position between an existing
 * target and incoming data, and the mapping helpers derive submodule indexes from sorted or
 * counted positions.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Collections;
    using Siemens.Automation.Basics.Extensions;
    using Siemens.Automation.CommonServices.IPI.File;
    using Siemens.Automation.CommonServices.IPI.File.Model;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Welrator.HwConfiguration.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Meta;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.Model;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Constants;

    #endregion

    /// <summary>
    /// Utility class
    /// </summary>
    internal static class IpiUtilities
    {
        /// <summary>
        /// The ';' separator used to concatenate single position numbers and ranges in the available position numbers
        /// attribute (e.g. position numbers as part of "AvailablePositionNumbers" attribute: ‘1;3;5;7-9;’).
        /// </summary>
        private const char PositionNumberSeparator = ';';

        /// <summary>
        /// The '-' separator between two position numbers to indicate a range in the available position numbers
        /// attribute (e.g. position numbers as part of "AvailablePositionNumbers" attribute: ‘1;3;5;7-9;’).
        /// </summary>
        private const char PositionRangeSeparator = '-';

        #region Internal Methods

        /// <summary>
        /// A null argument gives null. Otherwise BlobCreator writes the dictionary and returns it
        /// as a CoreBlob, which GetAttributesFromCoreObject later reads back with
        /// DeSerializeDictionary. The argument must be a Dictionary&lt;string, object&gt; instance,
        /// because it is cast to that class before serializing and any other IDictionary
        /// implementation fails the cast.
        /// </summary>
        internal static CoreBlob Serialize(IDictionary<string, object> objectToSerialize)
        {
            if (objectToSerialize == null)
            {
                return null;
            }

            var blobCreator = new BlobCreator();
            blobCreator.SerializeDictionary((Dictionary<string, object>)objectToSerialize);

            return blobCreator.ToBlob();
        }

        /// <summary>
        /// Joins the two parts with an underscore and writes the number in invariant culture, so
        /// the digits never depend on the user's locale. For example, "Rack" and 2 give "Rack_2",
        /// which GetRackFromCpu uses as the name of a new rack.
        /// </summary>
        internal static string GenerateAttributeName(string moduleAttributeName, int moduleNumber)
        {
            var peStringBuilder = new PEStringBuilder(3);
            peStringBuilder.Append(moduleAttributeName);
            peStringBuilder.Append("_");
            peStringBuilder.Append(moduleNumber.ToString(CultureInfo.InvariantCulture));

            return peStringBuilder.ToString();
        }

        /// <summary>
        /// Same underscore join for two names, so "A" and "B" give "A_B".
        /// </summary>
        internal static string GenerateAttributeName(string moduleAttributeName, string childModuleAttributeName)
        {
            var peStringBuilder = new PEStringBuilder(3);
            peStringBuilder.Append(moduleAttributeName);
            peStringBuilder.Append("_");
            peStringBuilder.Append(childModuleAttributeName);

            return peStringBuilder.ToString();
        }

        /// <summary>
        /// Unlike GenerateAttributeName, appends the number with no underscore: "PositionNumber"
        /// and 2 give "PositionNumber2", the per-submodule attribute name that
        /// SetPositionNumberForProxy writes.
        /// </summary>
        internal static string GeneratePositionNumberAttributeName(string moduleAttributeName, int moduleNumber)
        {
            var peStringBuilder = new PEStringBuilder(2);
            peStringBuilder.Append(moduleAttributeName);
            peStringBuilder.Append(moduleNumber.ToString(CultureInfo.InvariantCulture));

            return peStringBuilder.ToString();
        }

        /// <summary>
        /// Keeps, in collection order, each module whose GetNode returns a node for the given node
        /// type. A null collection yields an empty list rather than null, so callers can iterate
        /// the result without a check.
        /// </summary>
        internal static IList<IConfigBase> FilterInterfaceModules(IConfigObjectCollection subModules, int nodeType)
        {
            var filteredList = new List<IConfigBase>();
            if (subModules == null)
            {
                return filteredList;
            }

            foreach (IConfigBase module in subModules)
            {
                if (module.GetNode(nodeType) != null)
                {
                    filteredList.Add(module);
                }
            }

            return filteredList;
        }

        /// <summary>
        /// Returns null only for a null CPU. When the CPU sits in a rack, the CPs come from that
        /// one rack; without a rack the facade creates a new collection, so the caller still gets
        /// an object to enumerate.
        /// </summary>
        internal static IConfigObjectCollection GetCpsFromCpu(IConfigObject cpu)
        {
            if (cpu == null)
            {
                return null;
            }

            IConfigBase rack = cpu.GetRack();
            if (rack != null)
            {
                return NavigationUtilities.GetCPsOfRack(rack);
            }

            return cpu.ConfigObject.HwcnBasicsFacade.CreateConfigObjectCollection(null, true);
        }

        /// <summary>
        /// Collects CPs across the whole device rather than one rack. Every object linked under the
        /// device's Elements is treated as a rack, and its CPs are appended in rack order. A
        /// missing Elements collection returns the newly created collection with nothing added.
        /// </summary>
        internal static IConfigObjectCollection GetCpsFromDevice(IConfigBase cpu)
        {
            if (cpu == null)
            {
                return null;
            }

            var racks = ((IConfigObject)cpu.GetDevice().ConfigObject).LinkAccess.GetObjectCollection(
                (int)HWObjectData.Elements);

            var cps = cpu.ConfigObject.HwcnBasicsFacade.CreateConfigObjectCollection(null, true);
            if (racks == null)
            {
                return cps;
            }

            foreach (var rack in racks)
            {
                foreach (
                    IConfigBase cp in
                        NavigationUtilities.GetCPsOfRack((IConfigBase)rack))
                {
                    cps.Add(cp);
                }
            }

            return cps;
        }

        /// <summary>
        /// Goes from any config object up to its device and asks the device for its CPUs, returning
        /// null when no device is found. The argument itself must not be null, because GetDevice is
        /// called on it directly.
        /// </summary>
        internal static IConfigObjectCollection GetCpusFromControllerTarget(IConfigBase controllerTarget)
        {
            var device = controllerTarget.GetDevice();
            if (device == null)
            {
                return null;
            }

            return device.GetCpus();
        }

        /// <summary>
        /// Walks the objects linked under the module's Elements, keeps only those for which
        /// IsPnInterfaceSubmodule holds, and returns their ConfigObject views in link order.
        /// </summary>
        public static IList<IConfigBase> GetInterfaceSubmodule(IConfigBase cpModule)
        {
            var submodule = new List<IConfigBase>();

            foreach (IConfigObject module in cpModule.LinkAccess.GetLinkedObjects(
                (int)Siemens.Welrator.HwConfiguration.Model.DeviceItemData.Elements,
                (IConfigObjectTypeInfo)null))
            {
                if (module.IsPnInterfaceSubmodule())
                {
                    submodule.Add(module.ConfigObject);
                }
            }

            return submodule;
        }

        /// <summary>
        /// Creates a new object of the named type with ipiProject as its parent. The type name is
        /// resolved through the project context's meta model, and creation is refused unless that
        /// type derives from TargetData. Both failures throw ArgumentException before anything is
        /// created.
        /// </summary>
        internal static ICoreObject CreateIpiTarget(ICoreObject ipiProject, string typeOfIpiTarget)
        {
            if (ipiProject == null)
            {
                throw new ArgumentNullException("ipiProject");
            }

            var context = ipiProject.Context;
            IObjectTypeInfo objType = context.Meta.GetObjectType(typeOfIpiTarget);

            if (objType == null)
            {
                throw new ArgumentException(
                    new StringBuilder().AppendFormat(CultureInfo.InvariantCulture, "{0} is null", "objectTypeInfo")
                        .ToString());
            }
            if (!objType.IsTypeOf(typeof(TargetData).FullName))
            {
                throw new ArgumentException(
                    new StringBuilder().AppendFormat(
                        CultureInfo.InvariantCulture,
                        "{0} is not of type {1}",
                        "ipiProject",
                        typeOfIpiTarget)
                        .ToString());
            }

            return context.CreateObject(objType.Id, ipiProject, new CreateParams());
        }

        /// <summary>
        /// Resolves the compatible config object type for cotName, fills the Name, Container and
        /// PositionNumber attributes, then creates the object through the facade under "Import"
        /// only after CanCreateObject agrees. Here the Container attribute and the creation parent
        /// are the same proxy. Null is returned both for an unknown type and for a refused
        /// creation, so callers cannot tell these two cases apart.
        /// </summary>
        internal static IConfigObject CreateHardwareObject(
            string name,
            IConfigBase targetProxy,
            int positionNumber,
            string cotName)
        {
            var hwcnBasicsFacade = targetProxy.ConfigObject.HwcnBasicsFacade;
            var configObjectTypeInfo = hwcnBasicsFacade.GetCompatibleConfigObjectType(cotName);
            if (configObjectTypeInfo == null)
            {
                return null;
            }

            var attributes = new NameObjectCollection();
            attributes["Name"] = name;
            attributes["Container"] = targetProxy;
            attributes["PositionNumber"] = positionNumber;

            // CanCreateObject is asked with exactly the arguments later passed to CreateObject, so
            // the check and the creation judge the same request.
            if (hwcnBasicsFacade.CanCreateObject(
                configObjectTypeInfo,
                targetProxy,
                "Import",
                attributes,
                hwcnBasicsFacade.FeedbackService.DefaultContext))
            {
                return hwcnBasicsFacade.CreateObject(
                    configObjectTypeInfo,
                    targetProxy,
                    "Import",
                    attributes,
                    hwcnBasicsFacade.FeedbackService.DefaultContext);
            }

            return null;
        }

        /// <summary>
        /// Splits the container from the creation parent: the Container attribute names the rack,
        /// while the device is passed as the parent to CanCreateObject and CreateObject, and the
        /// facade is taken from the device. Null results have the same two causes as in the
        /// overload above.
        /// </summary>
        internal static IConfigObject CreateHardwareObject(
            string name,
            IConfigBase targetProxyRack,
            IConfigBase targetProxyDevice,
            int positionNumber,
            string cotName)
        {
            var hwcnBasicsFacade = targetProxyDevice.ConfigObject.HwcnBasicsFacade;
            var configObjectTypeInfo = hwcnBasicsFacade.GetCompatibleConfigObjectType(cotName);
            if (configObjectTypeInfo == null)
            {
                return null;
            }

            var attributes = new NameObjectCollection();
            attributes["Name"] = name;
            attributes["Container"] = targetProxyRack;
            attributes["PositionNumber"] = positionNumber;

            if (hwcnBasicsFacade.CanCreateObject(
                configObjectTypeInfo,
                targetProxyDevice,
                "Import",
                attributes,
                hwcnBasicsFacade.FeedbackService.DefaultContext))
            {
                var proxyModule = hwcnBasicsFacade.CreateObject(
                    configObjectTypeInfo,
                    targetProxyDevice,
                    "Import",
                    attributes,
                    hwcnBasicsFacade.FeedbackService.DefaultContext);

                return proxyModule;
            }

            return null;
        }

        /// <summary>
        /// Inverse of Serialize for all blob-valued expando attributes of the object. Each entry
        /// whose value is a CoreBlob is deserialized into a dictionary keyed by the entry's name,
        /// and entries of any other type are skipped. The object must provide an
        /// IPersistentExpandoData attribute set that is an IGenericAttributeSet, because the loop
        /// enumerates it directly.
        /// </summary>
        internal static IDictionary<string, IDictionary<string, object>> GetAttributesFromCoreObject(
            ICoreObject sourceObject)
        {
            var attributeSet = sourceObject.GetAttributeSet(
                typeof(IPersistentExpandoData)) as IGenericAttributeSet;

            IDictionary<string, IDictionary<string, object>> attributeDataCollection =
                new Dictionary<string, IDictionary<string, object>>();

            foreach (AttributeSetEntry attributeSetEntry in attributeSet)
            {
                var attributedata = attributeSetEntry.Value as CoreBlob;
                if (attributedata != null)
                {
                    IDictionary<string, object> collectionForValues = new BlobCreator(
                        attributedata).DeSerializeDictionary<string, object>();

                    attributeDataCollection.Add(attributeSetEntry.Name, collectionForValues);
                }
            }

            return attributeDataCollection;
        }

        /// <summary>
        /// Does nothing for a null CPU or an empty subtype. Only subtypes flagged System1500,
        /// ET200SP or WinAC1500 lead to the scope call. If the elementary data type service does
        /// not load as IScopeManagement, the method returns without creating a scope.
        /// </summary>
        internal static void IntializePeDataTypeService(IConfigObject cpu, string subtype)
        {
            if (cpu == null || string.IsNullOrEmpty(subtype))
            {
                return;
            }

            var subtypeObj = Subtype.Get(subtype);
            if (subtypeObj.System1500 || subtypeObj.ET200SP || subtypeObj.WinAC1500)
            {
                // Any CPU can be inserted in IPI proxy, hence scope "S71500" has to be created to enable all PE datatypes. 
                var scopeManagment =
                    cpu.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load(
                        "Siemens.Automation.DomainServices.ElementaryDataTypeService",
                        false) as IScopeManagement;

                if (scopeManagment == null)
                {
                    return;
                }

                scopeManagment.CreateScopeInProject("S71500");
            }
        }

        /// <summary>
        /// Makes sure the container's AvailablePositionNumbers covers originalPositionNumber, and
        /// leaves the attribute untouched when it already does. For a CPU the list is replaced by
        /// that single number; otherwise the number is appended. Example: "1;3;7-9" on a rack
        /// receiving a CP at 5 becomes "1;3;7-9;5", and sorting then gives "1;3;5;7;8;9", because
        /// the sort expands ranges.
        /// </summary>
        internal static void HandleSpecialScenarioForCpuAndCp(
            IConfigBase container,
            int originalPositionNumber,
            bool isCpu = false)
        {
            if (container == null)
            {
                return;
            }

            var attributeAccessCode = new AttributeAccessCode();
            // A missing attribute reads as the empty string. IsLimitToAvailablePositionNumber
            // treats that as covering no position, so the new value is built from the position
            // alone.
            var availablePositionNumbers = container.AttributeAccess.GetAnyAttribute<string>(
                "AvailablePositionNumbers",
                attributeAccessCode,
                string.Empty);

            if (!IsLimitToAvailablePositionNumber(availablePositionNumbers, originalPositionNumber))
            {
                string updatedAvailablePositionValue;
                if (isCpu)
                {
                    // If limit is not to available position (e.g. ‘1;3;5;7-9;’), and CPU needs to be inserted in a
                    // rack, then available position numbers property should hold only original position number
                    updatedAvailablePositionValue = originalPositionNumber.ToString(
                        CultureInfo.InvariantCulture);
                }
                else
                {
                    updatedAvailablePositionValue = availablePositionNumbers
                                                    + ';'
                                                    + originalPositionNumber.ToString(CultureInfo.InvariantCulture);
                }

                // When the stored list was empty, the non-CPU branch yields ";5"; trimming the
                // leading separator turns that into "5".
                updatedAvailablePositionValue = updatedAvailablePositionValue.TrimStart(PositionNumberSeparator);
                // Only racks get the sorted, range-expanded form. Other containers keep their
                // ranges as written, with the new number at the end.
                if (DeviceItemType.Get(container).Rack)
                {
                    updatedAvailablePositionValue = GetSortedAvailablePositionNumber(updatedAvailablePositionValue);
                }

                container.AttributeAccess.SetAnyAttribute(
                    "AvailablePositionNumbers",
                    updatedAvailablePositionValue);
            }
        }

        /// <summary>
        /// Checks if an available position exists for the corresponding Original Position Number
        /// </summary>
        private static bool IsLimitToAvailablePositionNumber(string availablePositionNumber, int originalPositionNumber)
        {
            // The loop does not stop at the first match, so every entry is parsed, and a malformed
            // entry anywhere in the list still raises FormatException even if an earlier entry
            // matched.
            var isTrue = false;
            if (availablePositionNumber.IsNullOrEmpty())
            {
                return false;
            }

            foreach (var placeHolder in availablePositionNumber.Split(
                new[] { PositionNumberSeparator },
                StringSplitOptions.RemoveEmptyEntries))
            {
                // catch NullReferenceException and int.Parse Errors
                try
                {
                    // check if the string is a single position number - e.g 1
                    var singlePosition = placeHolder.Split(PositionRangeSeparator);
                    // Each entry is split on '-': one part is a single position and two parts are
                    // a range. An entry with more parts, such as "1-2-3", fits neither branch and
                    // never matches.
                    if (singlePosition.Length == 1)
                    {
                        // Empty entries, such as the one after a trailing ';' in "1;3;", are
                        // skipped by the split above, so a trailing separator is accepted.
                        if (int.Parse((string)singlePosition.GetValue(0), NumberStyles.Integer, CultureInfo.InvariantCulture) == originalPositionNumber)
                        {
                            isTrue = true;
                        }
                    }
                        
                    // Handle range e.g. 5-6
                    else if (singlePosition.Length == 2)
                    {
                        int end;
                        int start;
                        start = int.Parse((string)singlePosition.GetValue(0), NumberStyles.Integer, CultureInfo.InvariantCulture);
                        end = int.Parse((string)singlePosition.GetValue(1), NumberStyles.Integer, CultureInfo.InvariantCulture);
                        // Ranges are inclusive at both ends, so "7-9" matches 7, 8 and 9.
                        if (start <= originalPositionNumber && end >= originalPositionNumber)
                        {
                            isTrue = true;
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Any failure while splitting or parsing, such as an entry "a" or "3-x",
                    // surfaces as FormatException, with the original exception kept as the inner
                    // exception.
                    throw new FormatException("Attribute format failure", exception);
                }
            }

            return isTrue;
        }

        /// <summary>
        /// Decides whether incoming data matches the current target. Order numbers must be
        /// ordinally equal, positions must be equal, and the new firmware must be the same or
        /// newer. The dictionary must contain FwVersion, OrderNumber and PositionNumber, with
        /// PositionNumber boxed as an int for the unboxing cast.
        /// </summary>
        internal static bool IsCompatible(
            IConfigBase currentIpiTarget,
            IDictionary<string, object> newIpiTargetData)
        {
            var attributeAccessCode = new AttributeAccessCode();
            var currentIpiOrderNumber = currentIpiTarget.AttributeAccess.GetAnyAttribute<string>(
                "OrderNumber",
                attributeAccessCode,
                string.Empty);
            var currentIpiFwVersion = currentIpiTarget.AttributeAccess.GetAnyAttribute<string>(
                "FwVersion",
                attributeAccessCode.GetNew(),
                string.Empty);
            // A target whose PositionNumber cannot be read yields -99, which the incoming position
            // must then equal for the check to pass.
            var currentIpiPositionNumber = currentIpiTarget.AttributeAccess.GetAnyAttribute<int>(
                "PositionNumber",
                attributeAccessCode.GetNew(),
                -99);

            var newIpiFwVersion = newIpiTargetData["FwVersion"].ToString();
            const string Version = "V";

            // Every 'V' character is removed, not only a leading one, so "V2.8" becomes "2.8"
            // before it reaches the Version parser.
            var trimmedCurrentIpiFwVersion = currentIpiFwVersion.Replace(Version, string.Empty);
            newIpiFwVersion = newIpiFwVersion.Replace(Version, string.Empty);

            // CompareFwVersion compares the new version against the current one, so zero or above
            // means the incoming version is the same or newer. For example, current "2.8" and new
            // "2.9" give 1 and pass.
            var fwVersionCompatibility = CompareFwVersion(trimmedCurrentIpiFwVersion, newIpiFwVersion);

            return string.CompareOrdinal(currentIpiOrderNumber, newIpiTargetData["OrderNumber"].ToString()) == 0
                   && fwVersionCompatibility >= 0
                   && currentIpiPositionNumber == (int)newIpiTargetData["PositionNumber"];
        }

        /// <summary>
        /// Empty strings are resolved before parsing. Both empty, or only the current one empty,
        /// count as equal (0); a current version with an empty new one returns -1, which fails the
        /// compatibility check. Otherwise both strings must be valid System.Version text with two
        /// to four numeric components, or the Version constructor throws.
        /// </summary>
        private static int CompareFwVersion(string currentIpiFwVersion, string newIpiFwVersion)
        {
            if (string.IsNullOrEmpty(currentIpiFwVersion) && string.IsNullOrEmpty(newIpiFwVersion))
            {
                return 0;
            }

            if (string.IsNullOrEmpty(currentIpiFwVersion) && !string.IsNullOrEmpty(newIpiFwVersion))
            {
                return 0;
            }

            if (!string.IsNullOrEmpty(currentIpiFwVersion) && string.IsNullOrEmpty(newIpiFwVersion))
            {
                return -1;
            }

            var existingFwVersion = new Version(currentIpiFwVersion);
            var newFwVersion = new Version(newIpiFwVersion);
            return newFwVersion.CompareTo(existingFwVersion);
        }

        /// <summary>
        /// Stricter sibling for two existing objects. Order number and firmware version are both
        /// compared as exact ordinal strings, with no 'V' stripping and no version ordering, so
        /// "V2.8" against "2.8", or against any newer version, makes the pair incompatible.
        /// Attributes that cannot be read come back as empty or -99 on both sides and so compare
        /// equal.
        /// </summary>
        internal static bool IsCompatible(IConfigBase currentIpiTarget, IConfigBase newDeviceProxy)
        {
            var attributeAccessCode = new AttributeAccessCode();
            var currentIpiOrderNumber = currentIpiTarget.AttributeAccess.GetAnyAttribute<string>(
                "OrderNumber",
                attributeAccessCode,
                string.Empty);
            var currentIpiFwVersion = currentIpiTarget.AttributeAccess.GetAnyAttribute<string>(
                "FwVersion",
                attributeAccessCode.GetNew(),
                string.Empty);
            var currentIpiPositionNumber = currentIpiTarget.AttributeAccess.GetAnyAttribute<int>(
                "PositionNumber",
                attributeAccessCode.GetNew(),
                -99);

            var newIpiOrderNumber = newDeviceProxy.AttributeAccess.GetAnyAttribute<string>(
                "OrderNumber",
                attributeAccessCode.GetNew(),
                string.Empty);
            var newIpiFwVersion = newDeviceProxy.AttributeAccess.GetAnyAttribute<string>(
                "FwVersion",
                attributeAccessCode.GetNew(),
                string.Empty);
            var newIpiPositionNumber = newDeviceProxy.AttributeAccess.GetAnyAttribute<int>(
                "PositionNumber",
                attributeAccessCode.GetNew(),
                -99);

            return string.CompareOrdinal(currentIpiOrderNumber, newIpiOrderNumber) == 0
                   && string.CompareOrdinal(currentIpiFwVersion, newIpiFwVersion) == 0
                   && currentIpiPositionNumber == newIpiPositionNumber;
        }

        /// <summary>
        /// Resolves the working context through the core object's services, loads the facade from
        /// the DlcManager by its type name, and lets the facade map the core object to its config
        /// object. A null input gives null.
        /// </summary>
        internal static IConfigObject GetConfigObject(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                return null;
            }

            var workingContextProvider = (coreObject.GetCoreService(typeof(IWorkingContextProvider)))
                                         as IWorkingContextProvider;
            var hwcnBasicsFacade = workingContextProvider.WorkingContext.DlcManager.Load(
                "Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade;

            return hwcnBasicsFacade.GetConfigObject(coreObject);
        }

        /// <summary>
        /// Records each submodule's position under a numbered attribute on the module. The number
        /// is the submodule's rank within interfaceSubmodulesData, computed by
        /// CalculateInterfaceSubmoduleNumber. For example, a submodule at 32769, when the data
        /// lists 32768 and 32769, is stored as "PositionNumber2".
        /// </summary>
        internal static void SetPositionNumberForProxy(
            IConfigObject module,
            IList<IDictionary<string, object>> interfaceSubmodulesData)
        {
            if (module == null)
            {
                return;
            }

            var submodules = module.ConfigObject.GetSubModules();

            for (var i = 0; i < submodules.Count; i++)
            {
                var currentPositionNumber = submodules[i].GetPositionNumber();
                var submoduleNumber = CalculateInterfaceSubmoduleNumber(currentPositionNumber, interfaceSubmodulesData);
                var positionNumberName = GeneratePositionNumberAttributeName("PositionNumber", submoduleNumber);
                module.AttributeAccess.SetAnyAttribute(positionNumberName, currentPositionNumber);
            }
        }

        /// <summary>
        /// Returns the position number of the rack that holds the item, or -1 for a null item.
        /// </summary>
        internal static int GetRackPositionNumberFromDeviceItem(IConfigBase deviceItem)
        {
            if (deviceItem == null)
            {
                return -1;
            }

            return deviceItem.GetRack().GetPositionNumber();
        }

        /// <summary>
        /// Returns the CPU's own rack when it already has the requested position. Otherwise the
        /// device's element at that position is used, and if there is none, a proxy rack named, for
        /// example, "Rack_1" for position 1 is created there through the device. The result is null
        /// for a CPU without a rack or for a refused creation.
        /// </summary>
        internal static IConfigBase GetRackFromCpu(IConfigBase cpu, int rackPositionNumber)
        {
            IConfigBase cpuRack = cpu.GetRack();
            if (cpuRack == null)
            {
                return null;
            }

            if (cpuRack.GetPositionNumber() != rackPositionNumber)
            {
                var device = cpu.GetDevice();
                var rackNumber = GenerateAttributeName("Rack", rackPositionNumber);
                var cpuRackElementForRackNumber =
                    device.GetElementByPositionNumber(rackPositionNumber) as IConfigBase;

                // An existing element at the position wins over creation, so repeated calls for
                // the same position reuse the rack made by the first call.
                cpuRack = cpuRackElementForRackNumber
                          ?? CreateHardwareObject(
                              rackNumber,
                              device,
                              rackPositionNumber,
                              "IPIProxyDevice\\RACK\\MDD_IPIProxyRack_1.0") as IConfigBase;
            }

            return cpuRack;
        }

        /// <summary>
        /// result starts as the empty string and, for a non-null object, receives whatever the
        /// generic read returns. The boolean reports the access code's IsOkay, so result is
        /// meaningful only when the method returns true.
        /// </summary>
        internal static bool TryGetAttributeValue(IConfigBase configObject, string attributeName, out object result)
        {
            result = string.Empty;

            if (configObject != null)
            {
                var accessCode = new AttributeAccessCode();
                result = configObject.AttributeAccess.GetGenericAttribute(
                    attributeName,
                    accessCode,
                    string.Empty);
                return accessCode.IsOkay;
            }

            return false;
        }

        /// <summary>
        /// Same pattern as TryGetAttributeValue, but reads from the object's interface submodule. A
        /// null object and an object without an interface submodule both return false, with result
        /// set to the empty string.
        /// </summary>
        internal static bool TryGetAttributeValueInSubmodule(
            IConfigBase configObject,
            string attributeName,
            out object result)
        {
            if (configObject == null)
            {
                result = string.Empty;
                return false;
            }

            var interfaceSubmodule = configObject.GetInterfaceSubmodule();

            result = string.Empty;
            if (interfaceSubmodule != null)
            {
                var accessCode = new AttributeAccessCode();
                result = ((IConfigObject)interfaceSubmodule).AttributeAccess.GetGenericAttribute(
                    attributeName,
                    accessCode,
                    string.Empty);
                return accessCode.IsOkay;
            }

            return false;
        }

        /// <summary>
        /// Numbers interface submodules in position order: starting at 1, it adds one for each data
        /// entry whose PositionNumber is below the current position. With entries at 32768, 32769
        /// and 32770, position 32770 gives 3. Null data gives 1, and equal positions are not
        /// counted, so duplicates share a number. Every entry must carry PositionNumber as a boxed
        /// int.
        /// </summary>
        internal static int CalculateInterfaceSubmoduleNumber(
            int currentPositionNumber,
            IList<IDictionary<string, object>> interfaceSubModulesData)
        {
            const int DefaultSubModuleNumber = 1;
            if (interfaceSubModulesData == null)
            {
                return DefaultSubModuleNumber;
            }

            var submoduleNumber = DefaultSubModuleNumber;
            foreach (var data in interfaceSubModulesData)
            {
                if (currentPositionNumber > (int)data["PositionNumber"])
                {
                    submoduleNumber += 1;
                }
            }

            return submoduleNumber;
        }

        /// <summary>
        /// Writes the module's Name from the data, preferring ShortName over Name and falling back
        /// to the empty string. The IsBase64Supported key works by presence alone, whatever its
        /// value. When it is present, the name must be valid Base64 text, which is decoded as
        /// UTF-8, or Convert.FromBase64String throws.
        /// </summary>
        internal static void UpdateCommonAttributes(IDictionary<string, object> moduledata, IConfigObject module)
        {
            if (module == null)
            {
                return;
            }

            var moduleName = GetNameFromModuleData(moduledata);
            if (moduledata.ContainsKey("IsBase64Supported"))
            {
                var moduleNameBytes = Convert.FromBase64String(moduleName);
                moduleName = Encoding.UTF8.GetString(moduleNameBytes);
            }

            module.AttributeAccess.SetGenericAttribute("Name", moduleName);
        }

        /// <summary>
        /// Maps a node-alternative string to an int: null or empty gives 0, exactly "Profibus"
        /// (case-sensitive) gives 1, and any other text gives 2.
        /// </summary>
        internal static int MatchNodeAlternativeWithNodetype(string nodeAlternativeType)
        {
            if (string.IsNullOrEmpty(nodeAlternativeType))
            {
                return 0;
            }

            if (nodeAlternativeType.Equals("Profibus", StringComparison.Ordinal))
            {
                return 1;
            }

            return 2;
        }

        /// <summary>
        /// Keeps the submodules whose first node reports the MPI or DP node type. The first node's
        /// type is read directly, so each submodule must have at least one node.
        /// </summary>
        internal static IList<IConfigBase> GetMpiDpInterfaceSubmodules(IConfigBase configObject)
        {
            var filteredList = new List<IConfigBase>();
            foreach (IConfigBase submodule in configObject.ConfigObject.GetSubModules())
            {
                var submoduleNodeType = ((IConfigObject)NavigationUtilities.GetFirstNode((IConfigObject)submodule)).GetNodeType();
                if (submoduleNodeType == (int)NodeType.Mpi || submoduleNodeType == (int)NodeType.Dp)
                {
                    filteredList.Add(submodule);
                }
            }

            return filteredList;
        }

        /// <summary>
        /// ShortName wins whenever its key exists, even if Name is also present. With neither key,
        /// the result is the empty string.
        /// </summary>
        internal static string GetNameFromModuleData(IDictionary<string, object> moduleData)
        {
            var moduleName = string.Empty;
            object objShortName;
            if (moduleData.TryGetValue("ShortName", out objShortName))
            {
                moduleName = objShortName.ToString();
            }
            else
            {
                object objName;
                if (moduleData.TryGetValue("Name", out objName))
                {
                    moduleName = objName.ToString();
                }
            }

            return moduleName;
        }

        /// <summary>
        /// The first CPU keeps the bare name, and later numbers shift down by one: moduleNumber 2
        /// gives "Cpu_1" and 3 gives "Cpu_2".
        /// </summary>
        internal static string GetCpuAttributeName(int moduleNumber)
        {
            // Format: (X2P)Cpu(_n) ; n = 1..254
            return moduleNumber == 1 ? "Cpu" : IpiUtilities.GenerateAttributeName("Cpu", moduleNumber - 1);
        }

        /// <summary>
        /// Adds one attribute named TargetAttributeName, with the value taken from the data under
        /// the same key and converted to the type named by AttributeDataType. That name must
        /// resolve through Type.GetType, and the value must be convertible by Convert.ChangeType.
        /// The dynamic cast makes the generic AddAnyAttribute bind at run time to the converted
        /// value's actual type instead of object.
        /// </summary>
        internal static void AddAttribute(
            IDictionary<string, object> moduledata,
            AttributeDetails attribute,
            IConfigObject module)
        {
            var datatype = Type.GetType(attribute.AttributeDataType);
            var ipiObjectValue = moduledata[attribute.TargetAttributeName];
            module.AttributeAccess.AddAnyAttribute(
                attribute.TargetAttributeName,
                null,
                (dynamic)GetChangedType(ipiObjectValue, datatype),
                false,
                true);
        }

        #endregion Internal Methods

        #region Private Methods

        /// <summary>
        /// Expands, sorts and rejoins: ranges become their single numbers and duplicates stay, so
        /// "9;2-4;3" becomes "2;3;3;4;9". An empty input yields the empty string.
        /// </summary>
        private static string GetSortedAvailablePositionNumber(string availablePositionNumber)
        {
            var parsedPositionNumbers = ParsePositionNumbers(availablePositionNumber);
            parsedPositionNumbers.Sort();
            var positionNumbers = new StringBuilder();

            // The separator is written only before the second and later numbers, so the result has
            // neither a leading nor a trailing ';'.
            for (var index = 0; index < parsedPositionNumbers.Count; index++)
            {
                if (index == 0)
                {
                    positionNumbers.Append(parsedPositionNumbers[index]);
                }
                else
                {
                    positionNumbers.Append(";" + parsedPositionNumbers[index]);
                }
            }

            return positionNumbers.ToString();
        }

        /// <summary>
        /// Turns the stored text into a flat list of ints in entry order, with ranges unrolled and
        /// duplicates kept. As in the membership check, an entry with more than one '-' adds
        /// nothing, and any parse error becomes FormatException.
        /// </summary>
        private static List<int> ParsePositionNumbers(string positionNumbers)
        {
            var parsedPositionNumbers = new List<int>();
            foreach (var placeHolder in positionNumbers.Split(
                new[] { PositionNumberSeparator },
                StringSplitOptions.RemoveEmptyEntries))
            {
                // catch NullReferenceException and int.Parse Errors
                try
                {
                    // check if the string is a single position number - e.g 1
                    var singlePosition = placeHolder.Split(PositionRangeSeparator);
                    if (singlePosition.Length == 1)
                    {
                        parsedPositionNumbers.Add(
                            int.Parse(
                                (string)singlePosition.GetValue(0),
                                NumberStyles.Integer,
                                CultureInfo.InvariantCulture));
                    }
                    else if (singlePosition.Length == 2)
                    {
                        int start;
                        start = int.Parse(
                            (string)singlePosition.GetValue(0),
                            NumberStyles.Integer,
                            CultureInfo.InvariantCulture);

                        int end;
                        end = int.Parse(
                            (string)singlePosition.GetValue(1),
                            NumberStyles.Integer,
                            CultureInfo.InvariantCulture);

                        // When start equals end, the first branch runs, so an entry like "4-4" adds
                        // that single position.
                        if (start <= end)
                        {
                            for (var i = start; i <= end; i++)
                            {
                                parsedPositionNumbers.Add(i);
                            }
                        }
                        else if (start > end)
                        {
                            // A reversed range is unrolled from its smaller end, so "9-7" adds 7,
                            // 8 and 9, the same as "7-9".
                            for (var i = end; i <= start; i++)
                            {
                                parsedPositionNumbers.Add(i);
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    throw new FormatException("Attribute format failure", exception);
                }
            }

            return parsedPositionNumbers;
        }

        /// <summary>
        /// Builds a list of 'position;label' pairs joined by '|' for the object's submodules.
        /// Interface submodules get port labels from their sorted positions; anything else gets
        /// each submodule's node name in collection order.
        /// </summary>
        public static string GetPositionNumberMapping(IConfigObject configObject)
        {
            var submodules = configObject.ConfigObject.GetSubModules();
            if (DeviceItemType.IsInterfaceSubmodule((IConfigObject)configObject.ConfigObject))
            {
                var srcInterfaceSubmodulePositionNumberMapping =
                    GetInterfaceSubmodulePositionNumberMapping(submodules);
                return srcInterfaceSubmodulePositionNumberMapping;
            }

            var srcInterfaceSubmoduleMapping = GetCpuPositionNumberMapping(submodules);
            return srcInterfaceSubmoduleMapping;
        }

        /// <summary>
        /// Sorts the positions and labels them P1, P2 and so on by rank, so positions 32770 and
        /// 32769 give "32769;P1|32770;P2". A submodule whose PositionNumber cannot be read
        /// contributes -99, which sorts first and takes P1. No submodules gives the empty string.
        /// </summary>
        private static string GetInterfaceSubmodulePositionNumberMapping(IConfigObjectCollection submodules)
        {
            const string SubmodulePrefix = "P";
            var submodulePositionNumbers = new List<int>();
            foreach (IConfigBase p1Submodule in submodules)
            {
                var positionNumber = ((IConfigObject)p1Submodule).AttributeAccess.GetAnyAttribute<int>(
                    "PositionNumber",
                    new AttributeAccessCode(),
                    -99);
                submodulePositionNumbers.Add(positionNumber);
            }

            submodulePositionNumbers.Sort();
            var strSrcInterfaceSubmodulePositionNumber = new StringBuilder();
            for (var index = 0; index < submodulePositionNumbers.Count; index++)
            {
                strSrcInterfaceSubmodulePositionNumber.Append(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "{0};{1}{2}|",
                        submodulePositionNumbers[index],
                        SubmodulePrefix,
                        index + 1));
            }

            // Removes the last character i.e. '|'
            return strSrcInterfaceSubmodulePositionNumber.ToString().TrimEnd('|');
        }

        /// <summary>
        /// Keeps collection order with no sorting, pairing each position with the node name from
        /// IpiAttributeUtilities.GetNodeNameUi. The trailing '|' after the last pair is trimmed, as
        /// in the port mapping.
        /// </summary>
        private static string GetCpuPositionNumberMapping(IConfigObjectCollection submodules)
        {
            var strSrcModulePositionNumberMapping = new StringBuilder();
            foreach (IConfigBase submodule in submodules)
            {
                var positionNumber = ((IConfigObject)submodule).AttributeAccess.GetAnyAttribute<int>(
                    "PositionNumber",
                    new AttributeAccessCode(),
                    -99);
                var submoduleIndex = IpiAttributeUtilities.GetNodeNameUi(submodule);
                strSrcModulePositionNumberMapping.Append(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "{0};{1}|",
                        positionNumber,
                        submoduleIndex));
            }

            // Removes the last character i.e. '|'
            return strSrcModulePositionNumberMapping.ToString().TrimEnd('|');
        }

        /// <summary>
        /// Wrapper over Convert.ChangeType used by AddAttribute. The value must implement
        /// IConvertible unless it already has the target type, and a null target type throws.
        /// </summary>
        private static object GetChangedType(object objectToConvert, Type conversionType)
        {
            return Convert.ChangeType(objectToConvert, conversionType);
        }

        #endregion Private Methods
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using DeviceItemData = Siemens.Welrator.HwConfiguration.Model.DeviceItemData;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Im;
using Siemens.Welrator.HwConfiguration.Basics.Planning;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.IM
{
    /// <summary>
    /// ET200sp helper methods.
    /// </summary>
    public static partial class ET200spHelper
    {
        /// <summary>
        /// Constant value for presenting number of modules, excluding the interface module, e.g. 64 IO-modules, maybe some server modules.
        /// </summary>
        private const int c_MaximumIoModuleCount = 64;

        /// <summary>
        /// Count of interface modules when plugging a SPM V4.0 device, one in the main rack.
        /// </summary>
        private const int c_InterfaceModuleCount = 1;

        /// <summary>
        /// Count of optional server modules.
        /// </summary>
        private const int c_ServerModuleCount = 1;

        /// <summary>
        /// Count of send- and receiver sockets to connect with a second rack.
        /// </summary>
        private const int c_ImSenderReceiverCount = 1;

        /// <summary>
        /// C_RelationIdOfElements
        /// </summary>
        private const int c_RelationIdOfElements = 139286;

        /// <summary>
        /// The server module.
        /// </summary>
        internal const string c_ServerModule = "Servermodule";

        /// <summary>
        /// Matched as a substring of component relation names on the rack's type.
        /// </summary>
        private const string c_CompRelation_AutoPluggedServerModule = "AutoPluggedServerModule";
        /// <summary>
        /// These three names are attributes read from the head or CPU module to choose the default
        /// server module.
        /// </summary>
        private const string c_SVM_MAX_FW_VERSION = "SVM_MAX_FW_VERSION";
        private const string c_SVM_DEFAULT_MLFB = "SVM_DEFAULT_MLFB";
        private const string c_SVM_DEFAULT_FW_VERSION = "SVM_DEFAULT_FW_VERSION";

        /// <summary>
        /// Gets a value indicating whether the inserted module is mounted optionally.
        /// </summary>
        /// <param name="rack">The rack.</param>
        /// <returns>The isServerModuleOptional.</returns>
        internal static bool IsServerModuleOptional(IConfigBase rack)
        {
            var imModule = GetImOrCPUModule(rack);
            AttributeAccessCode accessCode = new AttributeAccessCode();
            if (imModule == null)
            {
                return false;
            }

            bool isOptional = imModule.AttributeAccess.GetAnyAttribute<bool>("IsServerModuleOptional", accessCode, false);

            // A missing head or CPU module, or an attribute that cannot be read, counts as not
            // optional, so the server module is then plugged.
            return accessCode.IsOkay && isOptional;
        }

        /// <summary>
        /// Assures the server module is plugged.
        /// </summary>
        /// <param name="rack">The rack.</param>
        public static void AssureServerModuleIsPlugged(IConfigBase rack)
        {
            // Bitwise test: while any clone operation is flagged, the rack is left untouched.
            if ((null == rack) || (0 != (rack.OperationalMode & OperationalModes.Clone)))
            {
                return;
            }

            if (!DeviceItemType.Get(rack).Rack)
            {
                return;
            }

            if (IsServerModuleOptional(rack))
            {
                return;
            }

            if (null != GetServerModuleFromRack(rack))
            {
                return;
            }

            var serverModuleCotInfoData = GetDefaultServerModule(rack.ConfigObject);
            if (null == serverModuleCotInfoData)
            {
                return;
            }

            // -1 means no position is left after the occupied ones, and nothing is plugged.
            var positionToPlug = GetPositionNumberToPlug(rack, serverModuleCotInfoData);
            if (positionToPlug < 0)
            {
                return;
            }

            var actionManager = rack.HwcnBasicsFacade.CreateCreateActionManager();
            var actionData = rack.HwcnBasicsFacade.CreateCreateActionData();
            actionData.Reset();
            actionData.Init(rack.HwcnBasicsFacade.FeedbackService.DefaultContext);

            // The new item is created under the rack's parent, and the rack itself is passed as
            // Container together with the chosen position.
            var parent = NavigationUtilities.GetParent(rack);
            IActionDataCreateItem item = actionData.AddItem(serverModuleCotInfoData, parent);
            item.CustomArguments.Add("PositionNumber", positionToPlug);
            item.CustomArguments.Add("Container", rack);
            if (!actionManager.Execute(actionData))
            {
                return;
            }

            // The system tag is only created after a successful create action, on the created
            // object.
            CreateSytemTagForServermodule(actionData.FirstItem.Target.ConfigObject);
        }

        /// <summary>
        /// Gives a server module this helper plugged the path of its system tag ("FullPath": "head~module", or
        /// "Local~module" when the device is not connected to another rack), as the tag table names it.
        /// </summary>
        private static void CreateSytemTagForServermodule(IConfigObject serverModule)
        {
            using (IConfigLinkCollection heads = serverModule.LinkAccess.GetLinkCollection((int)DeviceItemBaseData.Heads))
            {
                serverModule.AttributeAccess.SetAnyAttribute("FullPath", GetFullPath(heads, serverModule));
            }
        }

        /// <summary>
        /// Removes the server module.
        /// </summary>
        /// <param name="rack">The rack.</param>
        public static void RemoveServerModule(IConfigObject rack)
        {
            if (null == rack)
            {
                return;
            }

            var serverModule = GetServerModuleFromRack(rack);
            if (null != serverModule)
            {
                // Only the first module whose Subtype contains "Servermodule" is deleted.
                serverModule.CoreObject.Delete();
            }
        }

        /// <summary>
        /// Gets the full path.
        /// Property value needs to fit the requirements in STEP7core.
        /// </summary>
        /// <param name="heads">
        /// The heads.
        /// </param>
        /// <param name="subModule">
        /// The sub Module.
        /// </param>
        /// <returns>
        /// The path for Step7.
        /// </returns>
        private static string GetFullPath(IConfigLinkCollection heads, IConfigBase subModule)
        {
            // full path will be set in imModule
            // If active device is not connected to other rack, head name is "Local"
            string fullPath;
            if (1 == heads.Count)
            {
                // With exactly one head the path is "head~module", otherwise "Local~module".
                // Example: head "Rack 1.a" and module "Mod A" give "Rack_1_a~Mod_A".
                fullPath = RemoveInvalidCharacters(heads[0].GetName()) + "~"
                                                                      + RemoveInvalidCharacters(subModule.GetName());
            }
            else
            {
                fullPath = "Local" + "~" + RemoveInvalidCharacters(subModule.GetName());
            }

            return fullPath;
        }

        /// <summary>
        /// Removes the invalid characters from FullPath attribute.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <returns>
        /// Valid name without wrong characters.
        /// </returns>
        private static string RemoveInvalidCharacters(string name)
        {
            // Replace is needed due to stepcore function if there are wrong characters or wrong start it will break fullpath
            char underline = '_';
            char dot = '.';
            char colon = ',';
            char blank = ' ';
            char slash = '/';

            if (null == name)
            {
                return string.Empty;
            }

            name = name.Replace(dot, underline);
            name = name.Replace(colon, underline);
            name = name.Replace(blank, underline);
            name = name.Replace(slash, underline);

            // Names over 50 characters become the first 46 plus ",,,", 49 in all. Commas were
            // already replaced above, so ",,," can only come from this cut.
            if (50 < name.Length)
            {
                // max length 50 character only, STEP7 rule
                name = name.Substring(0, 46) + ",,,";
            }

            return name;
        }

        /// <summary>
        /// Gets the PositionNumber of the Server module or null if the module could not be found.
        /// </summary>
        /// <param name="serverModule">The server module.</param>
        /// <returns>A string.</returns>
        internal static string GetServerSlotPositionNumber(IConfigBase serverModule)
        {
            if (null == serverModule)
            {
                return null;
            }

            // A module without PositionNumber yields "-1", never null, so callers that only test
            // for empty pass it on.
            return serverModule.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), -1).ToString();
        }

        /// <summary>
        /// Gets the mapped slot number of the server module or empty string if the module could not be found.
        /// </summary>
        /// <param name="serverModule">The server module.</param>
        /// <returns>A string.</returns>
        internal static string GetMappedServerModuleSlotNumber(IConfigBase serverModule)
        {
            if (null == serverModule)
            {
                return string.Empty;
            }

            string slotNumberRack = GetServerSlotPositionNumber(serverModule);
            // The mapping is read from the module's container, the rack, not from the module.
            string positionNumberMapping = serverModule.AcfManager.LinkAccess.GetLinkedObject((int)DeviceItemData.Container).AttributeAccess.GetAnyAttribute<string>("PositionNumberMapping", new AttributeAccessCode(), string.Empty);

            return GetMappedSlotNumber(slotNumberRack, positionNumberMapping);
        }

        internal static string GetMappedSlotNumber(string slotNumber, string positionNumberMapping)
        {
            if (string.IsNullOrEmpty(slotNumber) || string.IsNullOrEmpty(positionNumberMapping))
            {
                return null;
            }

            // The mapping reads "position;slot|position;slot|...". The Contains calls only
            // pre-filter: an entry matches when its position part equals slotNumber exactly, so
            // "1" does not pick "11;12". Example: "1;5|2;6|" maps "2" to "6".
            if (positionNumberMapping.Contains(slotNumber))
            {
                foreach (string positionNumberEntry in positionNumberMapping.Split('|'))
                {
                    if (positionNumberEntry.Contains(slotNumber))
                    {
                        string[] mappingParts = positionNumberEntry.Split(';');
                        if (1 < mappingParts.Length && mappingParts.FirstOrDefault().Equals(slotNumber))
                        {
                            slotNumber = mappingParts[1];
                            break;
                        }
                    }
                }
            }

            // With no matching entry the input comes back unchanged as an unmapped position
            // number. Empty input or an empty mapping gives null.
            return slotNumber;
        }

        /// <summary>
        /// Gets the server module from device.
        /// </summary>
        /// <param name="rack">The rack.</param>
        /// <returns>The server module.</returns>
        public static IConfigBase GetServerModuleFromRack(IConfigBase rack)
        {
            if (null == rack)
            {
                return null;
            }

            IConfigBase serverModule = null;

            foreach (IConfigBase module in rack.ConfigObject.LinkAccess.GetObjectCollection((int)HWObjectData.Elements))
            {
                // The Subtype match is a case-sensitive substring test, and the first hit wins.
                if (module.AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), string.Empty).Contains(c_ServerModule))
                {
                    serverModule = module;
                    break;
                }
            }

            return serverModule;
        }

        /// <summary>
        /// Gets the PositionNumber to plug in the Server module.
        /// </summary>
        /// <param name="rack">The rack.</param>
        /// <param name="moduleToPlug">The module to plug.</param>
        /// <returns>The PositionNumber or -1 if it is not possible to plug the module.</returns>
        internal static int GetPositionNumberToPlug(IConfigBase rack, IConfigObjectTypeInfo moduleToPlug)
        {
            if (null == rack)
            {
                throw new ArgumentNullException("rack");
            }

            if (null == moduleToPlug)
            {
                throw new ArgumentNullException("moduleToPlug");
            }

            // These are the positions the rack offers that the server module type may also occupy,
            // in the rack's order.
            IList<int> availablePositionNumbers = GetAvailablePositionNumbers(moduleToPlug, rack.ConfigObject);
            if ((null == availablePositionNumbers) || (0 == availablePositionNumbers.Count))
            {
                return -1;
            }

            IList<int> invisiblePositionNumbers = AttributeUtilities.GetInvisiblePositionNumbers(rack) ?? new List<int>();
            // Except keeps the order of the available list and drops duplicates, and the ranking
            // below relies on that order.
            availablePositionNumbers = availablePositionNumbers.Except(invisiblePositionNumbers).ToList();

            // The server module goes right after the highest-ranked occupied entry of the
            // available list, never into a gap before it. Example: available 2,3,4,5 with modules
            // at 2 and 3 gives 4. A module at 5 gives -1 even while 4 is free. The rank is the
            // list order, not the number itself.
            int idxToPlug = 0;

            foreach (var module in NavigationUtilities.GetElements(rack))
            {
                var idx = availablePositionNumbers.IndexOf(module.GetPositionNumber());
                if (-1 != idx)
                {
                    if (idx == availablePositionNumbers.Count - 1)
                    {
                        return -1;
                    }

                    if (idx >= idxToPlug)
                    {
                        idxToPlug = idx + 1;
                    }
                }
            }

            return availablePositionNumbers[idxToPlug];
        }

        /// <summary>
        /// Gets the default server module.
        /// </summary>
        /// <param name="rack">The rack.</param>
        /// <returns>For SPM V4.0 the default is module SM 516.</returns>
        internal static IConfigObjectTypeInfo GetDefaultServerModule(IConfigBase rack)
        {
            var device = GetImOrCPUModule(rack);
            Dictionary<string, List<IConfigObjectTypeInfo>> serverModCandidates = new Dictionary<string, List<IConfigObjectTypeInfo>>();
            var compRelationAutoPlugServerModule = rack.ConfigObjectType.ComponentRelations.Where(p => p.Name.Contains(c_CompRelation_AutoPluggedServerModule));
            if (null == compRelationAutoPlugServerModule)
            {
                return null;
            }

            if (null == device)
            {
                return null;
            }

            // Query all needed values from device and its CoT
            var accessCode = new AttributeAccessCode();
            // Firmware values are upper-cased so dictionary keys and the equality tests below
            // ignore case.
            string maxFirmwareVersion = device.AttributeAccess.GetAnyAttribute<string>(c_SVM_MAX_FW_VERSION, accessCode, string.Empty).ToUpperInvariant();
            string mlfb = device.AttributeAccess.GetAnyAttribute<string>(c_SVM_DEFAULT_MLFB, accessCode, string.Empty);
            string firmwarVersion = device.AttributeAccess.GetAnyAttribute<string>(c_SVM_DEFAULT_FW_VERSION, accessCode, string.Empty).ToUpperInvariant();

            // Get list of COTs related by the auto plugged server module relations
            var serverModuleCandidates = compRelationAutoPlugServerModule.ToList();// copy
            foreach (var compRelation in serverModuleCandidates)
            {
                foreach (var relatedModule in compRelation.RelatedConfigObjectTypes)
                {
                    // cot type firmware version check (should be in settings!)
                    IConfigObjectTypeInfo newCotMatch;
                    string newFirmwareVersion;
                    relatedModule.RelatedConfigObjectType.GetTypeAttributeAsString("FwVersion", out newFirmwareVersion);
                    string newOrderNumber;
                    relatedModule.RelatedConfigObjectType.GetTypeAttributeAsString("OrderNumber", out newOrderNumber);
                    // A type without FwVersion is grouped under the empty key.
                    newFirmwareVersion = string.IsNullOrEmpty(newFirmwareVersion) ? string.Empty : newFirmwareVersion.ToUpperInvariant();

                    // (MLFB, FW ) match
                    if (!string.IsNullOrEmpty(mlfb) && (newOrderNumber != mlfb || !string.IsNullOrEmpty(firmwarVersion) && newFirmwareVersion != firmwarVersion))
                    {
                        // With a default order number set, the type's order number must equal it.
                        // With a default firmware set as well, the firmware must equal it too.
                        // Without a default order number, the firmware default is ignored.
                        continue;
                    }

                    // FW check (SVM_MAX_FW_VERSION)
                    if (!string.IsNullOrEmpty(maxFirmwareVersion) && string.Compare(newFirmwareVersion, maxFirmwareVersion, StringComparison.OrdinalIgnoreCase) > 0)
                    {
                        // Types above the maximum firmware are dropped. Comparison is by
                        // characters, not numbers: "V10.0" sorts below "V2.0".
                        continue;
                    }

                    newCotMatch = relatedModule.RelatedConfigObjectType;
                    if (!serverModCandidates.Keys.Contains(newFirmwareVersion))
                    {
                        serverModCandidates.Add(newFirmwareVersion, new List<IConfigObjectTypeInfo>());
                    }

                    // The same type name and version reached through several relations is kept
                    // once.
                    if (!serverModCandidates[newFirmwareVersion].Any(p => p.Name == newCotMatch.Name && p.Version == newCotMatch.Version))
                    {
                        serverModCandidates[newFirmwareVersion].Add(newCotMatch);
                    }
                }
            }

            // There can be more then one servermodule to plug with the same firmware version.
            return GetHighestCOTVersion(GetHighestFwVersionCandidates(serverModCandidates));
        }

        private static List<IConfigObjectTypeInfo> GetHighestFwVersionCandidates(Dictionary<string, List<IConfigObjectTypeInfo>> serverModCandidates)
        {
            var highestCotFwVersionCandidates = new List<IConfigObjectTypeInfo>();

            if (0 == serverModCandidates.Count)
            {
                return highestCotFwVersionCandidates;
            }

            // The highest key is found by the same character comparison. The guard above is needed
            // because Aggregate throws on an empty sequence.
            string highestCotVersion = serverModCandidates.Keys.Aggregate((x, y) => string.Compare(x, y, StringComparison.OrdinalIgnoreCase) > 0 ? x : y);
            highestCotFwVersionCandidates = serverModCandidates[highestCotVersion];

            return highestCotFwVersionCandidates;
        }

        private static IConfigObjectTypeInfo GetHighestCOTVersion(List<IConfigObjectTypeInfo> serverModuleCandidates)
        {
            // Once you have allowed firmware versions, select the highest cot-version
            if (0 == serverModuleCandidates.Count)
            {
                return null;
            }

            var nameData = serverModuleCandidates.Select(p => p.Name).Distinct().ToList();
            // Different type names under the chosen firmware make the choice ambiguous, and
            // nothing is plugged. A default order number narrows the set to one name.
            if (1 < nameData.Count)
            {
                Console.WriteLine("There are more than one server module pluggable with same firmware version. Please define default server module 'c_SVM_DEFAULT_MLFB' !");
                return null;
            }

            var highestCotVersion = serverModuleCandidates.Aggregate((x, y) => x.Version.CompareTo(y.Version) > 0 ? x : y).Version;

            // Name and version are unique after the filtering above, so this is the single
            // highest-version type.
            return serverModuleCandidates.Where(p => p.Version == highestCotVersion).ToList().FirstOrDefault();
        }

        /// <summary>
        /// Gets the interface module.
        /// </summary>
        /// <param name="rack">
        /// The rack.
        /// </param>
        /// <returns>
        /// The IM module.
        /// </returns>
        internal static IConfigBase GetImModule(IConfigBase rack)
        {
            if (null == rack)
            {
                return null;
            }

            IConfigBase imModule = null;

            foreach (IConfigBase module in rack.ConfigObject.LinkAccess.GetObjectCollection((int)HWObjectData.Elements))
            {
                if (DeviceItemType.Get(module).IM)
                {
                    imModule = module;
                    break;
                }
            }

            return imModule;
        }

        internal static IConfigBase GetImOrCPUModule(IConfigBase rack)
        {
            if (null == rack)
            {
                return null;
            }

            IConfigBase imModule = null;

            foreach (IConfigBase module in rack.ConfigObject.LinkAccess.GetObjectCollection((int)HWObjectData.Elements))
            {
                if (DeviceItemType.Get(module).Headmodule || DeviceItemType.Get(module).Cpu)
                {
                    imModule = module;
                    break;
                }
            }

            return imModule;
        }

        /// <summary>
        /// Gets the next rack connected to the interface module.
        /// </summary>
        /// <param name="imModule">
        /// The IM module.
        /// </param>
        /// <returns>
        /// The next rack.
        /// </returns>
        internal static IConfigBase GetNextRack(IConfigBase imModule)
        {
            if (null == imModule)
            {
                return null;
            }

            IConfigBase nextRack = null;
            var imMdl = imModule.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IAcfImModule)) as IAcfImModule;
            foreach (IConfigBase currPort in imMdl.ImPorts)
            {
                // Only the first sender port is followed. With no sender port the result is null.
                if (Subtype.Get(currPort).IMSend)
                {
                    var currAcfPort = currPort.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort)) as IAcfImPort;
                    if (null != currAcfPort && null == currAcfPort.PartnerImPort)
                    {
                        // not connected with other rack, no reason to continue, exit
                        return null;
                    }

                    // A partner port's container is the partner interface module, and that
                    // module's container is the next rack.
                    nextRack = currAcfPort.PartnerImPort.AcfManager.LinkAccess.GetLinkedObject((int)DeviceItemData.Container).AcfManager.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
                    break;
                }
            }

            return nextRack;
        }

        /// <summary>
        /// Gets the rack list starting with the main rack as specified in <paramref name="imModule"/>.
        /// </summary>
        /// <param name="imModule">The im module of the main rack.</param>
        /// <param name="moveToHead">if true, the rack chain will be created towards the main rack.</param>
        /// <returns>The rack list starting with the main rack.</returns>
        internal static IList<IConfigBase> GetImModuleChain(IConfigBase imModule, bool moveToHead)
        {
            IList<IConfigBase> imModules = new List<IConfigBase>();

            if (null == imModule)
            {
                return imModules;
            }

            // Entries are interface modules, not racks. The first is the given module, and each
            // further one is the container of a partner port. Callers take an entry's container to
            // reach its rack.
            imModules.Add(imModule.ConfigObject); // add main rack

            // With moveToHead the receiver port is taken, so the walk goes toward the main rack.
            // Otherwise it follows the sender port away from it.
            IConfigBase currentImPort = GetSenderOrReceiverPort(imModule, moveToHead);
            if (null == currentImPort)
            {
                return imModules;
            }

            // if not linked to partner port, no partner rack available, returning main rack only
            IConfigBase partnerImPort = (((IConfigObject)currentImPort.ConfigObject).AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort)) as IAcfImPort).PartnerImPort;
            while (null != partnerImPort)
            {
                IConfigBase rack = ((IConfigObject)partnerImPort.AcfManager).LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
                imModules.Add(rack);

                // From a partner port, the neighbour port on the same module and then that port's
                // partner lead one rack further. The walk stops when a port has no partner or no
                // neighbour.
                if (((IConfigObject)partnerImPort.ConfigObject).AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort)) is IAcfImPort partnerAcfPort)
                {
                    // go the way back on partner rack to previous rack
                    IConfigBase neighborPort = partnerAcfPort.NeighborImPort;
                    if (null == neighborPort)
                    {
                        // no neighbor port available, return collected data
                        return imModules;
                    }

                    // get partner rack on the way back
                    if (((IConfigObject)neighborPort.ConfigObject).AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort)) is IAcfImPort currentPartnerPort)
                    {
                        partnerImPort = currentPartnerPort.PartnerImPort; // will exit while-loop if no partner rack is available
                    }
                }
            }

            return imModules;
        }

        /// <summary>
        /// Assigns SlotNumbers for racks.
        /// </summary>
        /// <param name="imModule">
        /// The im module.
        /// </param>
        /// <param name="serverSlotNumber">
        /// The server Slot Number.
        /// </param>
        /// <param name="remainingSlots">
        /// The remaining Slots.
        /// </param>
        internal static void AssignSlotNumbersForRackChain(IConfigBase imModule, string serverSlotNumber, int remainingSlots)
        {
            if (null == imModule)
            {
                return;
            }

            IList<IConfigBase> rackChain = GetImModuleChain(imModule, false);

            int newSlotCount = remainingSlots; // slot count is needed higher on the way back to the main rack (e.g. drag & drop introduction of a dp master system: some slot counts migth be too high)
            string lastAssignedSlotNumber = serverSlotNumber;

            foreach (IConfigBase currentRack in rackChain)
            {
                // The rack numbered in each step is the one behind the entry's sender port, so the
                // first rack of the chain keeps its mapping.
                var nextRack = GetNextRack(currentRack);
                if (null == nextRack)
                {
                    // end of rack chain reached
                    return;
                }

                IConfigBase serverModuleOfRack = GetServerModuleFromRack(nextRack);
                string currentServerSlotNumber = GetServerSlotPositionNumber(serverModuleOfRack);
                bool isMaximumSlotCountReached = AssignSlotNumberForRack(nextRack, lastAssignedSlotNumber, currentServerSlotNumber, newSlotCount);

                // Once a rack reaches the limit, every later rack is mapped with zero remaining
                // slots and a fresh start, so its positions up to the server module all show "?".
                if (isMaximumSlotCountReached)
                {
                    newSlotCount = 0;
                    lastAssignedSlotNumber = null;
                    continue;
                }

                if (null != serverModuleOfRack)
                {
                    lastAssignedSlotNumber = GetMappedServerModuleSlotNumber(serverModuleOfRack);
                    int maximumPositionNumber = Convert.ToInt32(currentServerSlotNumber, CultureInfo.InvariantCulture.NumberFormat);
                    // Remaining slots drop by the positions up to and including the server module:
                    // 40 remaining and a server at 10 leave 29.
                    newSlotCount = newSlotCount - (maximumPositionNumber + 1);
                }
                else
                {
                    string positionNumberMapping = nextRack.AttributeAccess.GetAnyAttribute<string>("PositionNumberMapping", new AttributeAccessCode(), string.Empty);
                    string maximumAvailablePositionNumber = GetMaximumAvailablePositionNumber(nextRack);
                    string maximumMappedAvailablePositionNumber = GetMappedSlotNumber(maximumAvailablePositionNumber, positionNumberMapping);
                    // This must run before lastAssignedSlotNumber is overwritten. The count drops
                    // by the highest position + 1 only when the previous rack left a slot number.
                    // The next rack continues after the mapped slot of this rack's highest
                    // position, or from 0 if that mapping is "?" or missing.
                    newSlotCount = GetRemainingSlotCount(lastAssignedSlotNumber, newSlotCount, maximumAvailablePositionNumber);
                    lastAssignedSlotNumber = maximumMappedAvailablePositionNumber;
                }
            }
        }

        /// <summary>
        /// Assigns SlotNumbers for rack.
        /// </summary>
        /// <param name="rack">
        /// The rack.
        /// </param>
        /// <param name="lastAssignedSlotNumber">
        /// The lastAssignedSlotNumber.
        /// </param>
        /// <param name="currentServerSlotNumber">
        /// The currentServerSlotNumber.
        /// </param>
        /// <param name="remainingSlots">
        /// The remainingSlots.
        /// </param>
        /// <returns>
        ///  <code>True</code> is maximum slot count is reached.
        /// </returns>
        internal static bool AssignSlotNumberForRack(IConfigBase rack, string lastAssignedSlotNumber, string currentServerSlotNumber, int remainingSlots)
        {
            if (null == rack)
            {
                return false;
            }

            bool isMaximumSlotCountReached = false;
            int newActSlot = GetStartingSlotNumber(lastAssignedSlotNumber);

            string availablePositionNumbers = rack.AttributeAccess.GetAnyAttribute<string>("AvailablePositionNumbers", new AttributeAccessCode(), string.Empty);
            if (string.IsNullOrEmpty(availablePositionNumbers))
            {
                return false;
            }

            // Only the first ';'-separated range of AvailablePositionNumbers is mapped, and it
            // must read "first-last". Without '-', reading index 1 throws.
            string[] actPosNumbers = availablePositionNumbers.Split(';')[0].Split('-');
            int firstPossiblePositionNumber = Convert.ToInt32(actPosNumbers[0], CultureInfo.InvariantCulture.NumberFormat);
            int lastPossiblePositionNumber = Convert.ToInt32(actPosNumbers[1], CultureInfo.InvariantCulture.NumberFormat);
            int lastServerSlotNumber = -1;
            if (!string.IsNullOrEmpty(currentServerSlotNumber))
            {
                lastServerSlotNumber = Convert.ToInt32(currentServerSlotNumber, CultureInfo.InvariantCulture.NumberFormat);
            }

            string newPositionNumberMap = string.Empty;

            for (int actSlotPos = firstPossiblePositionNumber; actSlotPos <= lastPossiblePositionNumber; actSlotPos++)
            {
                // Slot numbers continue from the previous rack: last assigned "12" and positions
                // 0-3 give slots 13, 14, 15, 16.
                var newSlotNumber = newActSlot + actSlotPos;

                if (lastServerSlotNumber < 0 || actSlotPos <= lastServerSlotNumber)
                {
                    // A position gets "?" once position + 1 reaches remainingSlots, and positions
                    // only grow. So the flag left by the last numbered position is true exactly
                    // when any position got "?".
                    newPositionNumberMap = AssignPositionNumberMapping(newPositionNumberMap, newSlotNumber, remainingSlots, actSlotPos, out isMaximumSlotCountReached);
                }
                else
                {
                    newPositionNumberMap = newPositionNumberMap + actSlotPos.ToString() + ";" + "\u00A0" + "|";
                }
            }

            // The whole mapping is replaced on every call, so no entry from an earlier layout
            // survives.
            rack.AttributeAccess.SetAnyAttribute<string>("PositionNumberMapping", newPositionNumberMap);
            return isMaximumSlotCountReached;
        }

        private static int GetStartingSlotNumber(string lastAssignedSlotNumber)
        {
            // An empty value or "?" restarts numbering at 0. Any other value must parse as an
            // integer or Convert throws.
            if (!string.IsNullOrEmpty(lastAssignedSlotNumber) && !lastAssignedSlotNumber.Contains('?'))
            {
                return Convert.ToInt32(lastAssignedSlotNumber, CultureInfo.InvariantCulture.NumberFormat) + 1;
            }

            return 0;
        }

        /// <summary>
        /// Gets the sender or receiver module.
        /// </summary>
        /// <param name="imModule">
        /// The IM module.
        /// </param>
        /// <param name="isRequiredReceiver">
        /// Whether the receiver port is required.
        /// </param>
        /// <returns>
        /// The sender or receiver module.
        /// </returns>
        internal static IConfigBase GetSenderOrReceiverPort(IConfigBase imModule, bool isRequiredReceiver)
        {
            if (null == imModule)
            {
                return null;
            }

            IConfigBase senderOrReceiverPort = null;
            foreach (IConfigBase port in (((IConfigObject)imModule.ConfigObject).AcfManager.GetSingleAcfByInterface(typeof(IAcfImModule)) as IAcfImModule).ImPorts)
            {
                // isRequiredReceiver true picks the first receiver port, false the first sender
                // port.
                if (Subtype.Get(port).IMSend && isRequiredReceiver == false)
                {
                    senderOrReceiverPort = port;
                    break;
                }

                if (Subtype.Get(port).IMReceive && isRequiredReceiver == true)
                {
                    senderOrReceiverPort = port;
                    break;
                }
            }

            return senderOrReceiverPort;
        }

        /// <summary>
        /// Determines whether [is main rack] [the specified rack].
        /// </summary>
        /// <param name="rack">The rack.</param>
        /// <returns>A boolean</returns>
        internal static bool IsMainRack(IConfigBase rack)
        {
            if (null == rack)
            {
                return false;
            }

            // A missing PositionNumber reads as -1, so such a rack is never the main rack.
            if (0 == rack.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), -1))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the maximum available position number.
        /// </summary>
        /// <param name="rack">The rack.</param>
        /// <returns>A string.</returns>
        internal static string GetMaximumAvailablePositionNumber(IConfigBase rack)
        {
            string[] availablePositions = rack.AttributeAccess.GetAnyAttribute<string>("AvailablePositionNumbers", new AttributeAccessCode(), string.Empty).Split(';')[0].Split('-');
            if (1 < availablePositions.Length)
            {
                return availablePositions[1];
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the number of racks.
        /// </summary>
        /// <param name="mainRack">The main rack.</param>
        /// <returns>An int.</returns>
        internal static int GetNumberOfRacks(IConfigBase mainRack)
        {
            IList<IConfigBase> rackChain = GetImModuleChain(GetImModule(mainRack), false);
            if (0 < rackChain.Count)
            {
                // An empty chain only comes from a missing interface module, and it still counts
                // as one rack.
                return rackChain.Count;
            }

            return 1;
        }

        /// <summary>
        /// Calculates the maximum possible slots.
        /// </summary>
        /// <param name="numberOfRacks">The number of racks.</param>
        /// <returns>An int.</returns>
        internal static int CalculateMaximumSlots(int numberOfRacks)
        {
            // 64 I/O modules, one interface module and, per rack, one server module and one
            // sender/receiver pair. Example: 3 racks give 64 + 1 + 3 × 2 = 71.
            return c_MaximumIoModuleCount + c_InterfaceModuleCount + (numberOfRacks * (c_ServerModuleCount + c_ImSenderReceiverCount));
        }

        /// <summary>
        /// Gets the total slots.
        /// </summary>
        /// <param name="mainRack">The main rack.</param>
        /// <returns>An int.</returns>
        internal static int GetTotalSlots(IConfigBase mainRack)
        {
            var numberOfRacks = GetNumberOfRacks(mainRack);
            return CalculateMaximumSlots(numberOfRacks);
        }

        /// <summary>
        /// Gets the remaning slots.
        /// </summary>
        /// <param name="totalSlots">The total slots.</param>
        /// <param name="mainRack">The main rack.</param>
        /// <returns>An int.</returns>
        internal static int GetRemaningSlots(int totalSlots, IConfigBase mainRack)
        {
            var mainRackMaximumAvailablePositionNumber = GetMaximumAvailablePositionNumber(mainRack);
            // The rack must carry an AvailablePositionNumbers range, since an empty maximum makes
            // Convert throw. Example: 71 total and a highest position of 20 leave 51.
            return totalSlots - Convert.ToInt32(mainRackMaximumAvailablePositionNumber, CultureInfo.InvariantCulture.NumberFormat);
        }

        /// <summary>
        /// Assigns SlotNumbers for disconnect or delete.
        /// </summary>
        /// <param name="rack">The rack.</param>
        internal static void AssignSlotsOnDeleteOrDisconnect(IConfigBase rack)
        {
            // rack issue only in on delete and disconnect use-case (Mouse drag & drop of DP master, cascade irack), other use-cases use invalidate
            var imModule = GetImModule(rack);
            var serverModuleOfReferenceRack = GetServerModuleFromRack(rack);
            int totalSlots = GetTotalSlots(rack);
            string mappedServerModuleSlotNumber = GetMappedServerModuleSlotNumber(serverModuleOfReferenceRack);

            int remainingSlots = 0;
            // A server module whose slot maps to "?" or to nothing leaves zero remaining slots, so
            // the next racks map their numbered positions to "?".
            if (!string.IsNullOrEmpty(mappedServerModuleSlotNumber) && !mappedServerModuleSlotNumber.Contains('?'))
            {
                remainingSlots = totalSlots - Convert.ToInt32(mappedServerModuleSlotNumber, CultureInfo.InvariantCulture.NumberFormat);
            }

            // Without a server module, this rack's highest available position, unmapped, serves as
            // the last slot, and that position is subtracted from the total.
            if (null == serverModuleOfReferenceRack)
            {
                mappedServerModuleSlotNumber = GetMaximumAvailablePositionNumber(rack);
                remainingSlots = GetRemaningSlots(totalSlots, rack);
            }

            AssignSlotNumbersForRackChain(imModule, mappedServerModuleSlotNumber, remainingSlots);
        }

        /// <summary>
        /// Assigns the SlotNumber for each module of rack.
        /// </summary>
        /// <param name="imModuleChain">The bus module of rack.</param>
        internal static void AssignInvalidForAllRack(IList<IConfigBase> imModuleChain)
        {
            if (imModuleChain == null || imModuleChain.Count == 0)
            {
                return;
            }

            foreach (var imMod in imModuleChain)
            {
                // Entries are interface modules, and the rack is their container.
                var rack = imMod.AcfManager.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
                var serverSlotPositionNumber = GetServerSlotPositionNumber(GetServerModuleFromRack(rack));
                // Every rack is remapped from a fresh start with zero remaining slots, so
                // positions up to its server module get "?" and the rest a blank.
                AssignSlotNumberForRack(rack, null, serverSlotPositionNumber, 0);
            }
        }

        /// <summary>
        /// Gets the main rack.
        /// </summary>
        /// <param name="rack">The rack.</param>
        /// <returns>The main rack.</returns>
        internal static IConfigBase GetMainRack(IConfigBase rack)
        {
            if (null == rack)
            {
                return null;
            }

            IConfigBase mainRack = null;

            // Siblings under the rack's container are searched, and the main rack is the first
            // with PositionNumber 0.
            foreach (IConfigBase device in rack.AcfManager.LinkAccess.GetLinkedObject((int)DeviceItemData.Container).ConfigObject.LinkAccess.GetObjectCollection(c_RelationIdOfElements))
            {
                if (IsMainRack(device))
                {
                    mainRack = device;
                    break;
                }
            }

            return mainRack;
        }

        /// <summary>
        /// Gets the main rack in parking lot.
        /// </summary>
        /// <param name="rack">The rack.</param>
        /// <param name="serverModule">The server module.</param>
        /// <returns>The main rack of Server module in Parking lot.</returns>
        internal static IConfigBase GetMainRackInParkingLot(IConfigObject rack, IConfigBase serverModule)
        {
            if (null == serverModule)
            {
                return null;
            }

            var mainRack = GetMainRack(rack);
            if (null == mainRack)
            {
                // When no main rack is found beside the rack, the server module's parent is
                // searched instead.
                foreach (IConfigBase device in serverModule.AcfManager.LinkAccess.GetLinkedObject((int)DeviceItemData.Parent).ConfigObject.LinkAccess.GetObjectCollection(c_RelationIdOfElements))
                {
                    if (IsMainRack(device))
                    {
                        mainRack = device;
                        break;
                    }
                }
            }

            return mainRack;
        }

        /// <summary>
        /// Gets the count of racks connected.
        /// </summary>
        /// <param name="mainRack">The main rack.</param>
        /// <returns>The Count of racks connected.</returns>
        internal static int GetRackCountFromDevice(IConfigBase mainRack)
        {
            if (null == mainRack)
            {
                return 0;
            }

            var devices = mainRack.AcfManager.LinkAccess.GetLinkedObject((int)DeviceItemData.Container).ConfigObject.LinkAccess.GetObjectCollection(c_RelationIdOfElements);
            if (null == devices)
            {
                return 0;
            }

            return devices.Count;
        }

        /// <summary>
        /// Reassign the is position number.
        /// </summary>
        /// <param name="mainRack">The main rack.</param>
        internal static void ReassignRackPositionNumberInDelete(IConfigBase mainRack)
        {
            IList<IConfigBase> rackChain = GetImModuleChain(GetImModule(mainRack), false);

            // The first entry is the main rack's interface module. The racks after it get 1, 2,
            // 3... in chain order. Each step swaps with the rack already holding that number, so
            // numbers stay unique. Example: racks at 3 and 1 become 1 (the other takes 3) and then
            // 2.
            rackChain.Remove(rackChain.FirstOrDefault());
            for (int it = 0; it < rackChain.Count; it++)
            {
                ReassignRackPositionNumber(rackChain[it], it + 1);
            }
        }

        /// <summary>
        /// Reassigns the is position number.
        /// </summary>
        /// <param name="imModule">The im module.</param>
        /// <param name="positionNumber">The position number.</param>
        internal static void ReassignRackPositionNumber(IConfigBase imModule, int positionNumber)
        {
            if (null == imModule)
            {
                return;
            }

            IConfigBase currentRack = imModule.AcfManager.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
            // A rack without a PositionNumber attribute reads as -99, and the rack that held the
            // target number then receives -99.
            int? currentRackPositionNumber = currentRack.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), -99);

            // The current position is read before anything changes. If this rack were set first,
            // GetRackByPositionNumber would find this rack itself instead of the one already
            // holding the target number.
            ChangeRackPositionNumber(GetRackByPositionNumber(imModule, positionNumber), (int)currentRackPositionNumber);
            ChangeRackPositionNumber(currentRack, positionNumber);
        }

        private static string AssignPositionNumberMapping(string newPositionNumberMap, int newSlotNumber, int remainingSlots, int actualSlotPosition, out bool isMaxSlotCountReached)
        {
            // A position gets a real slot only while position + 1 is below remainingSlots. With
            // remainingSlots 2, position 0 gets its slot and positions 1 and up get "?". With 0
            // every position gets "?".
            if (actualSlotPosition + 1 < remainingSlots)
            {
                isMaxSlotCountReached = false;
                return newPositionNumberMap + actualSlotPosition.ToString() + ";" + newSlotNumber.ToString() + "|";
            }
            else
            {
                isMaxSlotCountReached = true;
                return newPositionNumberMap + actualSlotPosition.ToString() + ";" + "?" + "|";
            }
        }

        private static int GetRemainingSlotCount(string lastServerSlotNumber, int totalSlotCount, string maximumAvailablePositionNumber)
        {
            if (!string.IsNullOrEmpty(lastServerSlotNumber))
            {
                totalSlotCount = totalSlotCount - (Convert.ToInt32(maximumAvailablePositionNumber, CultureInfo.InvariantCulture.NumberFormat) + 1);
            }

            return totalSlotCount;
        }

        private static IConfigBase GetRackByPositionNumber(IConfigBase imModule, int postionNumber)
        {
            IConfigBase nextRack = null;

            // Only rack items under the interface module's parent are searched, and a missing
            // PositionNumber reads as -99.
            foreach (IConfigBase element in imModule.LinkAccess.GetLinkedObject((int)Siemens.Automation.ObjectFrame.CoreObject.Parent).ConfigObject.LinkAccess.GetObjectCollection((int)HWObjectData.Elements))
            {
                int? rackPostionNumber = element.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), -99);
                if (DeviceItemType.Get(element).Rack && rackPostionNumber == postionNumber)
                {
                    nextRack = element;
                    break;
                }
            }

            return nextRack;
        }

        private static void ChangeRackPositionNumber(IConfigBase rack, int newPositionNumber)
        {
            if (null == rack)
            {
                return;
            }

            ((IConfigObject)rack).AttributeAccess.SetAnyAttribute<int>("PositionNumber", newPositionNumber);
        }

        private static IList<int> GetAvailablePositionNumbers(
            IConfigObjectTypeInfo moduleToPlugCOT, IConfigBase rack)
        {
            if (null == moduleToPlugCOT)
            {
                throw new ArgumentNullException("moduleToPlugCOT");
            }

            if (null == rack)
            {
                throw new ArgumentNullException("rack");
            }

            // the order of items is important!
            IList<int> availablePositionNumbers = AttributeUtilities.GetAvailablePositionNumbers(rack);
            IList<int> availablePositionNumbersCOT = new List<int>();
            foreach (IComponentRelationInfo compRelation in rack.ConfigObject.ConfigObjectType.GetComponentRelationsOfType(
                                                                ComponentRelationType.CanContain))
            {
                // A relation counts when its type name contains the module's name (substring,
                // case-sensitive), the version is equal and MaximumNumber is not zero.
                foreach (var cot in compRelation.RelatedConfigObjectTypes)
                {
                    // actual slot has relation?
                    if (!cot.RelatedConfigObjectType.Name.Contains(moduleToPlugCOT.Name)
                        || !cot.RelatedConfigObjectType.Version.Equals(moduleToPlugCOT.Version)
                        || 0 == cot.MaximumNumber)
                    {
                        continue;
                    }

                    foreach (IRequiredValueInfo valueInfo in cot.RequiredValues)
                    {
                        if ("PositionNumber" != valueInfo.Name)
                        {
                            continue;
                        }

                        foreach (IRangeInfo ri in valueInfo.Ranges)
                        {
                            // A range with equal ends is one position. Other ranges are expanded
                            // inclusively, e.g. 1..4 adds 1,2,3,4. A reversed range throws instead
                            // of yielding nothing.
                            if (ri.MinValue == ri.MaxValue)
                            {
                                availablePositionNumbersCOT.Add(Convert.ToInt32(ri.MinValue));
                            }
                            else
                            {
                                int minPosition = Convert.ToInt32(ri.MinValue);
                                int maxPosition = Convert.ToInt32(ri.MaxValue);
                                if (minPosition > maxPosition)
                                {
                                    throw new NotSupportedException("ET200SpHelper: ConfigObjectType Info is invalid!");
                                }

                                for (int positionNumber = minPosition; positionNumber <= maxPosition; positionNumber++)
                                {
                                    availablePositionNumbersCOT.Add(positionNumber);
                                }
                            }
                        }
                    }
                }
            }

            // Intersect keeps the order of the rack's own list, which is the order
            // GetPositionNumberToPlug ranks by. The type ranges only filter it, and duplicates
            // collapse.
            return availablePositionNumbers.Intersect(availablePositionNumbersCOT).ToList();
        }
    }
}

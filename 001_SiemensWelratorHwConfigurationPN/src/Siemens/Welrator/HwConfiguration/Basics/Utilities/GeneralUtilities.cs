using System.Linq;
using System.Text;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.LogicalExpression;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Itf.Subtypes;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>Helpers of the hardware configuration that are neither attributes nor navigation.</summary>
    public static class GeneralUtilities
    {
        /// <summary>The working context the core object lives in; null when it has none.</summary>
        public static IWorkingContext GetWorkingContext(this ICoreObject coreObject)
        {
            return coreObject?.Context?.WorkingContext;
        }

        /// <summary>The working context the object lives in.</summary>
        public static IWorkingContext GetWorkingContext(this IConfigBase configObject)
        {
            return configObject.HwcnBasicsFacade.WorkingContext;
        }

        /// <summary>
        /// A navigator to the object in the named view (e.g. "LogicalNet", "Topological"), opened at the section;
        /// null when there is no object.
        /// </summary>
        public static ILocationNavigator GetLocationNavigator(this IConfigBase configObject, string view, string section, string detail, string locationText = null)
        {
            if (configObject == null)
            {
                return null;
            }
            return configObject.HwcnBasicsFacade.CreateLocationNavigator(configObject.CoreObject, section, view);
        }

        /// <summary>A navigator to the object, in no particular view or section.</summary>
        public static ILocationNavigator GetLocationNavigator(this IConfigBase configObject)
        {
            return GetLocationNavigator(configObject, string.Empty, string.Empty, string.Empty);
        }

        public static ILocationNavigator GetLocationNavigator(this IConfigBase configObject, string view, string section)
        {
            return GetLocationNavigator(configObject, view, section, string.Empty);
        }

        public static IWorkingContext GetWorkingContext(this ICoreContext coreContext) => coreContext?.WorkingContext;

        /// <summary>Whether the object is the station manager of a PC station.</summary>
        public static bool IsStationManager(this IConfigBase configObject) => Subtype.Get(configObject)?.StationManager == true;

        public static ILocationNavigator GetLocationNavigator(this IConfigBase configObject, string view) => GetLocationNavigator(configObject, view, string.Empty, string.Empty);

        public static string GetMappedPositionNumber(ICoreObject item, int positionNumber) => GetMappedPositionNumber(item?.GetConfigObject(), positionNumber);

        /// <summary>The text without the characters XML does not allow.</summary>
        public static string RemoveInvalidXmlChars(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            StringBuilder builder = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                if (XmlConvert.IsXmlChar(text[i]))
                {
                    builder.Append(text[i]);
                }
                else if (i + 1 < text.Length && XmlConvert.IsXmlSurrogatePair(text[i + 1], text[i]))
                {
                    builder.Append(text[i]).Append(text[i + 1]);
                    i++;
                }
            }
            return builder.ToString();
        }

        /// <summary>Whether two common object ids hold the same bytes (two missing ids are equal).</summary>
        public static bool CoidCompare(byte[] first, byte[] second)
        {
            if (first == null || second == null)
            {
                return first == second;
            }
            return first.SequenceEqual(second);
        }

        /// <summary>The object's type in the version this project works with.</summary>
        public static IConfigObjectTypeInfo GetCompatibleConfigObjectTypeInfo(IConfigBase configObject)
        {
            return configObject?.HwcnBasicsFacade.GetCompatibleConfigObjectType(configObject.ConfigObjectType.Name);
        }

        /// <summary>
        /// The slot shown for the position of an item in its rack: the rack's "PositionNumberMapping" reads
        /// "position;slot|position;slot|..."; a position it does not map is shown as it is.
        /// </summary>
        public static string GetMappedPositionNumber(IConfigBase item, int positionNumber)
        {
            string position = positionNumber.ToString(System.Globalization.CultureInfo.InvariantCulture);
            IConfigObject rack = NavigationUtilities.GetContainer(item);
            string mapping = rack?.AttributeAccess.GetAnyAttribute("PositionNumberMapping", new AttributeAccessCode(), string.Empty);
            if (string.IsNullOrEmpty(mapping))
            {
                return position;
            }
            string[] entry = mapping.Split('|').Select(e => e.Split(';')).FirstOrDefault(parts => parts.Length > 1 && parts[0] == position);
            return entry == null ? position : entry[1];
        }
        /// <summary>The slot shown for the item's own position in its rack (see <see cref="GetMappedPositionNumber(IConfigBase, int)"/>).</summary>
        public static string GetMappedPositionNumber(ICoreObject item) => GetMappedPositionNumber(item, AttributeUtilities.GetPositionNumber(item));

        /// <summary>
        /// Reads a version written as "major.minor.build.revision" (missing parts open, -1); false, with the default
        /// version (or an open one), where the text is no version.
        /// </summary>
        public static bool ParseDlcVersion(out DlcVersion version, string text, DlcVersion defaultVersion)
        {
            string[] parts = (text ?? string.Empty).Split('.');
            var numbers = new int[] { -1, -1, -1, -1 };
            for (int i = 0; i < parts.Length && i < numbers.Length; i++)
            {
                if (!int.TryParse(parts[i], System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out numbers[i]))
                {
                    version = defaultVersion ?? new DlcVersion();
                    return false;
                }
            }
            version = new DlcVersion(numbers[0], numbers[1], numbers[2], numbers[3]);
            return true;
        }

        /// <summary>A path in the folder for a new file of the name and extension, numbered where the name is taken (name1.ext, name2.ext ...).</summary>
        public static string GetTempFileName(string directory, string fileName, string extension)
        {
            string path = System.IO.Path.Combine(directory, fileName + extension);
            for (int number = 1; System.IO.File.Exists(path); number++)
            {
                path = System.IO.Path.Combine(directory, fileName + number.ToString(System.Globalization.CultureInfo.InvariantCulture) + extension);
            }
            return path;
        }

        /// <summary>The connection service of the object's working context, or null.</summary>
        public static Siemens.Welrator.HwConfiguration.Connections.Block.Base.IConnService GetConnectionService(this IConfigBase configObject)
        {
            return GetWorkingContext(configObject?.CoreObject)?.DlcManager.Load("Siemens.Welrator.HwConfiguration.Connections.Block.Base.ConnectionService", false) as Siemens.Welrator.HwConfiguration.Connections.Block.Base.IConnService;
        }

        /// <summary>The tag service of the object's working context, or null.</summary>
        public static Siemens.Automation.DomainServices.ITagService GetTagService(this IConfigBase configObject)
        {
            return GetWorkingContext(configObject?.CoreObject)?.DlcManager.Load("Siemens.Automation.DomainServices.TagService", false) as Siemens.Automation.DomainServices.ITagService;
        }

        /// <summary>The configuration object of the object with the id in the context; null when the context holds none.</summary>
        public static IConfigObject GetConfigObjectForCoreId(ObjectId coreId, IHwcnBasicsFacade facade, ICoreContext context)
        {
            ICoreObject coreObject = context?.LookupInstance(coreId);
            return coreObject == null ? null : facade.GetConfigObject(coreObject);
        }

        // ---- navigation in the views ----------------------------------------------------------------------

        /// <summary>
        /// Opens the section (page) of the object's properties in the named view (e.g. "LogicalNet"); nothing happens for
        /// an object outside a working context. The element is a core or a configuration object.
        /// </summary>
        public static void GotoSection(object element, string pageId, string nodeId, System.IServiceProvider provider, string propertyGridWorkAreaName, string viewManagerTypeName)
        {
            ICoreObject coreObject = element as ICoreObject ?? (element as IConfigBase)?.CoreObject;
            IHwcnBasicsFacade facade = coreObject.LoadHwcnBasicsFacadeDlc();
            if (facade == null)
            {
                return;
            }
            string section = string.IsNullOrEmpty(nodeId) ? pageId : pageId + "." + nodeId;
            ILocationNavigator navigator = facade.CreateLocationNavigator(coreObject, section, propertyGridWorkAreaName);
            if (navigator != null && navigator.CanGoto(facade.WorkingContext))
            {
                navigator.Goto(facade.WorkingContext, null);
            }
        }

        public static ILocationNavigator GetLocationNavigator(this ICoreObject coreObject, string view, string section, string detail, string locationText = null)
        {
            return GetLocationNavigator(coreObject?.GetConfigObject(), view, section, detail, locationText);
        }

        /// <summary>The path with its separators ('\' and '/') escaped by a backslash, so it can stand in a node id.</summary>
        public static string EscapePath(string path)
        {
            return string.IsNullOrEmpty(path) ? path : path.Replace("\\", "\\\\").Replace("/", "\\/");
        }

        /// <summary>The name percent-encoded as one segment of an application URI (e.g. "a b" becomes "a%20b"); empty for none.</summary>
        public static string EncodeToApplicationURI(string name)
        {
            return string.IsNullOrEmpty(name) ? string.Empty : System.Uri.EscapeDataString(name);
        }

        // ---- the action cache of a working context ------------------------------------------------------------

        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<IWorkingContext, System.Runtime.CompilerServices.StrongBox<bool>> s_ActionCache =
            new System.Runtime.CompilerServices.ConditionalWeakTable<IWorkingContext, System.Runtime.CompilerServices.StrongBox<bool>>();

        /// <summary>Switches the working context's action cache on; returns whether it was on before (hand that to <see cref="DeactivateActionCache"/>).</summary>
        public static bool ActivateActionCache(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                return false;
            }
            System.Runtime.CompilerServices.StrongBox<bool> cache = s_ActionCache.GetOrCreateValue(workingContext);
            bool before = cache.Value;
            cache.Value = true;
            return before;
        }

        /// <summary>Puts the working context's action cache back to the state <see cref="ActivateActionCache"/> found.</summary>
        public static void DeactivateActionCache(IWorkingContext workingContext, bool stateBefore)
        {
            if (workingContext != null)
            {
                s_ActionCache.GetOrCreateValue(workingContext).Value = stateBefore;
            }
        }

        /// <summary>Whether the working context's action cache is on.</summary>
        public static bool IsActionCacheActive(IWorkingContext workingContext)
        {
            return workingContext != null && s_ActionCache.TryGetValue(workingContext, out System.Runtime.CompilerServices.StrongBox<bool> cache) && cache.Value;
        }

        // ---- edit actions -------------------------------------------------------------------------------------

        /// <summary>
        /// Hands the property adapters to one edit action on the object, run in the edit mode (e.g.
        /// "AccessRestrictedProperties"); the action's property container then holds the adapters in effect.
        /// </summary>
        public static void ExecuteEditAction(IConfigBase configObject, System.Collections.Generic.IEnumerable<IPropertyAdapter> propertyAdapters, out IEditActionData editActionData, string editMode)
        {
            editActionData = configObject?.HwcnBasicsFacade.CreateEditActionData();
            if (editActionData == null)
            {
                return;
            }
            editActionData.Init(null, editMode);
            IActionDataEditItem item = editActionData.AddItemToEdit(configObject);
            foreach (IPropertyAdapter adapter in propertyAdapters ?? Enumerable.Empty<IPropertyAdapter>())
            {
                if (adapter != null)
                {
                    item.TryAddPropertyAdapter(adapter);
                }
            }
            configObject.HwcnBasicsFacade.CreateEditActionManager().Execute(editActionData);
        }

        // ---- runtime elements (with the business logic extensions of the object classes) ---------------------------

        /// <summary>The id of the DLC that extends an object's business logic ("NetworksBLExtensionDlc"); empty without one.</summary>
        private static object LoadBLExtension(ICoreObject element)
        {
            IConfigObject configObject = element?.GetConfigObject();
            string dlcId = configObject?.AttributeAccess.GetAnyAttribute("NetworksBLExtensionDlc", new AttributeAccessCode(), string.Empty);
            return string.IsNullOrEmpty(dlcId) ? null : configObject.HwcnBasicsFacade.WorkingContext?.DlcManager.Load(dlcId);
        }

        /// <summary>The related objects of the context, as the element's extension gives them (its default runtime elements) or else as the context finds them.</summary>
        public static System.Collections.Generic.IEnumerable<ICoreObject> GetDefaultRuntimeElementsWithBLExtension(ICoreObject element, ContextRelatedObjectsBase context)
        {
            if (LoadBLExtension(element) is NetworksBLExtension.IDefaultRuntimeElementsBLExtension extension)
            {
                return (extension.GetRuntimeElements(element) ?? Enumerable.Empty<ICoreObject>()).ToList();
            }
            return context?.DefaultRelatedObjects().ToList() ?? new System.Collections.Generic.List<ICoreObject>();
        }

        /// <summary>
        /// The runtime elements of the element: the default ones, plus those its extension adds, through the filter the
        /// extension sets; with <paramref name="sorted"/>, by position number.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<ICoreObject> GetRuntimeElementsWithBLExtension(ICoreObject element, ContextRelatedObjectsBase context, bool sorted = false)
        {
            System.Collections.Generic.List<ICoreObject> elements = GetDefaultRuntimeElementsWithBLExtension(element, context).ToList();
            if (LoadBLExtension(element) is NetworksBLExtension.IRuntimeElementsBLExtension extension)
            {
                elements.AddRange(extension.GetAdditionalRuntimeElements(element, elements) ?? Enumerable.Empty<ICoreObject>());
                ILogicalExpression filter = extension.GetRuntimeElementsFilter(element);
                if (filter != null)
                {
                    elements = elements.Where(filter.LetsThrough).ToList();
                }
            }
            elements = elements.Distinct().ToList();
            return sorted ? elements.OrderBy(AttributeUtilities.GetPositionNumber).ToList() : elements;
        }

        /// <summary>The object that holds the element at runtime: as its extension gives it, else as the context finds it.</summary>
        public static ICoreObject GetRuntimeContainerWithBLExtension(this ICoreObject element, ContextRelatedObjectsBase context)
        {
            if (LoadBLExtension(element) is NetworksBLExtension.IRuntimeContainerBLExtension extension)
            {
                return extension.GetRuntimeContainer(element);
            }
            return context?.DefaultRelatedObjects().FirstOrDefault();
        }

        // ---- kinds of objects -----------------------------------------------------------------------------------

        /// <summary>Whether the interface has a PDEV (its ports and the interface itself are parameterised as submodules): it has ports or supports a PDEV model.</summary>
        public static bool IsPDEVDevice(this IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                return false;
            }
            return AttributeUtilities.GetPnPdevSupportedModel(interfaceSubmodule) != 0 || (NavigationUtilities.GetPortModules(interfaceSubmodule)?.Count ?? 0) > 0;
        }

        public static bool IsPDEVDevice(this ICoreObject interfaceSubmodule) => IsPDEVDevice(interfaceSubmodule?.GetConfigObject());

        /// <summary>Whether the object (or the CPU it belongs to) is built on the advanced object model ("IsAsomBased").</summary>
        public static bool IsAsomBased(this IConfigBase configObject)
        {
            if (configObject == null)
            {
                return false;
            }
            IConfigBase owner = NavigationUtilities.GetCpu(configObject) ?? (IConfigBase)configObject;
            return configObject.AttributeAccess.GetAnyAttribute("IsAsomBased", new AttributeAccessCode(), false)
                   || owner.AttributeAccess.GetAnyAttribute("IsAsomBased", new AttributeAccessCode(), false);
        }

        public static bool IsAsomBased(this ICoreObject coreObject) => IsAsomBased(coreObject?.GetConfigObject());

        /// <summary>Whether the object that contains the object (e.g. the CPU of an interface) is built on the advanced object model.</summary>
        /// <summary>Whether the data block keeps no values over a restart (its block attribute "NonRetain"); false where that isn't set.</summary>
        public static bool IsDataBlockNonRetain(ICoreObject dataBlock)
        {
            bool nonRetain;
            return dataBlock != null
                && dataBlock.GetAttribute("NonRetain", "Siemens.Welrator.Lang.Model.Blocks.IExpandoInformationData", out nonRetain, false) == CoreAttributeAccess.AccessCode.Okay
                && nonRetain;
        }

        /// <summary>
        /// Whether OPC clients may reach the data block (its block attribute "DBAccessibleFromOPCUA"); a block without the
        /// value (a non-optimized one) is reachable.
        /// </summary>
        public static bool IsDataBlockAccessibleOpc(ICoreObject dataBlock)
        {
            bool accessible;
            return dataBlock != null
                && (dataBlock.GetAttribute("DBAccessibleFromOPCUA", "Siemens.Welrator.Lang.Model.Blocks.IExpandoInformationData", out accessible, true) != CoreAttributeAccess.AccessCode.Okay
                    || accessible);
        }

        public static bool IsContainerAsomBased(ICoreObject coreObject)
        {
            return coreObject != null && IsAsomBased(NavigationUtilities.GetContainer(coreObject));
        }

        public static bool IsContainerAsomBased(IConfigBase configObject) => IsContainerAsomBased(configObject?.CoreObject);

        /// <summary>Whether the object can't be changed: its core object is read-only (e.g. in a read-only project or library).</summary>
        public static bool IsReadOnly(this IConfigBase configObject) => configObject?.CoreObject?.IsReadOnly ?? false;

        /// <summary>
        /// Whether the object is of the model class of that name (the class's full name, e.g. <c>DeviceData.FullName</c>);
        /// <paramref name="includeDerived"/> asks for derived classes too, as far as the object frame tells them.
        /// </summary>
        public static bool IsTypeOf(this IConfigBase configObject, string modelClassName, bool includeDerived)
        {
            return configObject?.CoreObject != null && configObject.CoreObject.IsTypeOf(modelClassName);
        }

        /// <summary>Whether the object lies at its rack's parking place: its module's slot is none the rack offers.</summary>
        public static bool IsAtParkingPlace(this ICoreObject coreObject)
        {
            ICoreObject module = NavigationUtilities.GetModule(coreObject) ?? coreObject;
            IConfigObject rack = NavigationUtilities.GetRack(module)?.GetConfigObject();
            if (rack == null || module == null || DeviceItemType.IsRack(module))
            {
                return false;
            }
            System.Collections.Generic.IList<int> positions = AttributeUtilities.GetAvailablePositionNumbers(rack);
            return positions.Count > 0 && !positions.Contains(AttributeUtilities.GetPositionNumber(module));
        }

        public static bool IsAtParkingPlace(this IConfigBase configObject) => IsAtParkingPlace(configObject?.CoreObject);

        /// <summary>Whether another IO device connector of the device interface is already assigned to an IO system of the target device's controller.</summary>
        public static bool IsHeadmoduleAlreadyConnectedToController(ICoreObject deviceInterfaceSubmodule, ICoreObject ioDevice, ICoreObject targetDevice)
        {
            if (deviceInterfaceSubmodule == null || targetDevice == null)
            {
                return false;
            }
            ICoreObject targetStation = NavigationUtilities.GetDeviceFromDeviceItem(targetDevice) ?? targetDevice;
            return NavigationUtilities.GetIODevices(deviceInterfaceSubmodule)
                .Where(connector => !Equals(connector, ioDevice))
                .Select(NavigationUtilities.GetMastersystemFromIODevice)
                .Where(ioSystem => ioSystem != null)
                .Any(ioSystem => Equals(NavigationUtilities.GetDeviceFromDeviceItem(NavigationUtilities.GetMasterOfMasterSystem(ioSystem)), targetStation));
        }

        /// <summary>The kind of address manager the object is ("AddressManagerType").</summary>
        public static AddressManagerTypes GetAddressManagerType(this ICoreObject addressManager)
        {
            return (AddressManagerTypes)(addressManager?.GetConfigObject()?.AttributeAccess.GetAnyAttribute("AddressManagerType", new AttributeAccessCode(), 0) ?? 0);
        }

        /// <summary>The lowest PROFINET IO system number (100 and up) that no IO system of the station uses yet.</summary>
        public static int GetLowestAvailableIOSystemNumberForStation(IConfigBase interfaceSubmodule)
        {
            IConfigObject device = NavigationUtilities.GetDevice(interfaceSubmodule);
            System.Collections.Generic.HashSet<int> used = new System.Collections.Generic.HashSet<int>();
            foreach (ICoreObject item in NavigationUtilities.GetModulesOfDevice(device?.CoreObject, true) ?? new System.Collections.Generic.List<ICoreObject>())
            {
                ICoreObject ioSystem = DeviceItemType.IsInterfaceSubmodule(item) ? NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(item) : null;
                if (ioSystem != null)
                {
                    used.Add(AttributeUtilities.GetPositionNumber(ioSystem));
                }
            }
            int number = 100;
            while (used.Contains(number))
            {
                number++;
            }
            return number;
        }

        /// <summary>The time base (ns) of the Ti/To values of the interface ("PnIsoT_IO_BASE"); 0 without one.</summary>
        public static long GetTiToTimeBase(IConfigBase interfaceSubmodule)
        {
            return interfaceSubmodule == null ? 0L : interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIsoT_IO_BASE", new AttributeAccessCode(), 0L);
        }

        /// <summary>The least common multiple of the numbers (0 when one is 0; 1 for none).</summary>
        public static int GetLCMM(System.Collections.Generic.IList<int> numbers)
        {
            long result = 1;
            foreach (int number in numbers ?? new System.Collections.Generic.List<int>())
            {
                if (number == 0)
                {
                    return 0;
                }
                long value = System.Math.Abs((long)number);
                long a = result, b = value;
                while (b != 0)
                {
                    long t = a % b;
                    a = b;
                    b = t;
                }
                result = result / a * value;
            }
            return (int)result;
        }

        /// <summary>
        /// The widths of the rack's slots, by slot, from its "SlotWidths" ("slot:width" or "first-last:width", separated by
        /// ';', e.g. "1:2;2-8:1"); empty where the rack tells none.
        /// </summary>
        public static System.Collections.Generic.IDictionary<int, int> GetSlotWidths(IConfigBase rack)
        {
            return ParseSlotWidths(rack?.AttributeAccess.GetAnyAttribute("SlotWidths", new AttributeAccessCode(), string.Empty));
        }

        /// <summary>The widths of the slots of racks of the type, from its type attribute "SlotWidths" (as for a rack).</summary>
        public static System.Collections.Generic.IDictionary<int, int> GetSlotWidths(IConfigObjectTypeInfo rackType)
        {
            string text = null;
            rackType?.GetTypeAttributeAsString("SlotWidths", out text);
            return ParseSlotWidths(text);
        }

        private static System.Collections.Generic.IDictionary<int, int> ParseSlotWidths(string text)
        {
            var widths = new System.Collections.Generic.SortedDictionary<int, int>();
            foreach (string part in (text ?? string.Empty).Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                string[] slotAndWidth = part.Split(':');
                if (slotAndWidth.Length != 2 || !int.TryParse(slotAndWidth[1].Trim(), out int width))
                {
                    continue;
                }
                string[] range = slotAndWidth[0].Split('-');
                if (!int.TryParse(range[0].Trim(), out int first))
                {
                    continue;
                }
                int last = range.Length > 1 && int.TryParse(range[1].Trim(), out int end) ? end : first;
                for (int slot = first; slot <= last; slot++)
                {
                    widths[slot] = width;
                }
            }
            return widths;
        }

        /// <summary>
        /// Puts the module at the parking place of its rack in the device: the first slot above the rack's highest one
        /// that no other device item holds (a slot the rack does not offer, see <see cref="IsAtParkingPlace(IConfigBase)"/>).
        /// With <paramref name="checkOnly"/>, nothing changes; the result tells whether the module can be parked.
        /// </summary>
        public static bool MoveToParkingLot(this IConfigBase module, IConfigBase device, bool checkOnly)
        {
            IConfigObject rack = module == null ? null : NavigationUtilities.GetRack(module);
            if (rack == null || device == null || !Equals(NavigationUtilities.GetDevice(rack)?.CoreObject, device.CoreObject))
            {
                return false;
            }
            if (!checkOnly)
            {
                int position = System.Math.Max(AttributeUtilities.GetHighestAvailablePositionNumber(rack), AttributeUtilities.GetPositionNumber(module)) + 1;
                while (NavigationUtilities.GetElementByPositionNumber(rack, position) != null)
                {
                    position++;
                }
                module.AttributeAccess.SetAnyAttribute("PositionNumber", position);
            }
            return true;
        }

        /// <summary>
        /// Connects the node to the subnet (its link to a former subnet is removed). With <paramref name="checkOnly"/>, nothing
        /// changes. A node of another type than the subnet's nodes is connected only if <paramref name="allowNodeTypeSwitch"/>.
        /// </summary>
        public static bool ConnectNodeToSubnet(IConfigBase node, IConfigBase subnet, bool allowNodeTypeSwitch, bool checkOnly)
        {
            if (node == null || subnet == null)
            {
                return false;
            }
            if (!allowNodeTypeSwitch)
            {
                IConfigObject otherNode = NavigationUtilities.GetSubnetNodes(subnet)?.FirstOrDefault(n => !Equals(n.CoreObject, node.CoreObject));
                if (otherNode != null && AttributeUtilities.GetNodeType(otherNode) != AttributeUtilities.GetNodeType(node))
                {
                    return false;
                }
            }
            if (!checkOnly)
            {
                node.CoreObject.RemoveLinks(Siemens.Welrator.HwConfiguration.Model.NodeData.Subnet);
                node.CoreObject.AddLink(Siemens.Welrator.HwConfiguration.Model.NodeData.Subnet, subnet.CoreObject);
            }
            return true;
        }
    }
}

/*
 * Tests one hardware-configuration program in two ways, against a single shared project context.
 * Some facts run a named job through Host.Run and compare the text it returns. Others build a few
 * core objects and call one method of the PN assembly, often through reflection on non-public
 * types and members. The direct tests first run the hw-acfs job, whose output shows the facade and
 * other DLCs attached to the project context. Only then do they load the facade and the
 * persistence service with Dlc.Load. Objects and registrations made by one test stay in that
 * context, so the classes run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.AdapterFramework;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions;
using Siemens.Welrator.HwConfiguration.PNFunctions.Cir.PnCirARUUID;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Start;
using Start.Entries;
using Xunit;

// The jobs share the start's one project context (its transactions and notifications), as the framework's parts share
// the open project: the test classes run one after another, not side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Keeps no fields: each fact gets its objects from the project context or from a job's output.
    /// Helpers turn a type name or a list of lines into what the assertions need.
    /// </summary>
    public class HwConfigurationPNTests
    {
        /// <summary>
        /// Joins with Environment.NewLine, the separator the jobs' output is split on elsewhere, so
        /// a multi-line expectation can be written as one call; with no arguments it gives the
        /// empty string.
        /// </summary>
        static string Lines(params string[] lines) => string.Join(Environment.NewLine, lines);

        /// <summary>
        /// With no arguments the job reports each DLC's attach state and the ACF counts, and
        /// Contains is used because the report has more lines than are checked. With a type name
        /// and ACF names, it prints the object it made and resolves each name to a class or to a
        /// "no class carries the name" line.
        /// </summary>
        [Fact]
        public void AcfsJobGivesAnObjectTheAcfsOfItsTypeByTheirAttributeNames()
        {
            string dlcs = Host.Run("hw-acfs");
            Assert.Contains("HwcnBasicsFacade: attached, working context the project's", dlcs);
            // The converters get 001's conversion request collector from the project's context.
            Assert.Contains("ForcedRedundancyConverterDlc: attached, working context the project's", dlcs);
            // Part 002's DLCs too; its ACF factory's check of the assemblies' signatures needs the framework's native loader.
            Assert.Contains("OpcUaServerCertificateFactory: attached, working context the project's", dlcs);
            // The security wizard's command target loads the framework's settings service when it attaches.
            Assert.Contains("OmsSecurityWizardCommandTarget: attached, working context the project's", dlcs);
            // Pins the exact failure message, so this line fails once the native loader can be
            // found and the factory loads.
            Assert.Contains("AcfFactory: not loaded, DllNotFoundException: Siemens.Automation.ObjectFrame.Loader.dll", dlcs);
            // A DLC whose constructor takes what no service of the context serves (the table service that makes it) is not created.
            Assert.Contains("PnDxTableServiceCollection: not created", dlcs);
            // Checks only that both counts are positive integers with no leading zero; the actual
            // numbers follow the loaded assemblies.
            Assert.Matches("ACF classes: [1-9][0-9]*, names: [1-9][0-9]*", dlcs);

            // The unknown name gets a line of its own instead of an exception, while the known
            // name on the same subnet still resolves to its full class name.
            Assert.Equal(Lines(
                "Subnet_1 (Subnet)",
                "  AcfDomainManagement: Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.AcfDomainManagement",
                "  AcfNoSuchName: no class carries the name"),
                Host.Run("hw-acfs", "Subnet", "AcfDomainManagement", "AcfNoSuchName"));
            // A second object type shows that names are looked up for the type given, here a rack
            // instead of a subnet.
            Assert.Equal(Lines(
                "Rack_1 (Rack)",
                "  AcfPowerUsage: Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.PowerUsageCalculation.AcfPowerUsage"),
                Host.Run("hw-acfs", "Rack", "AcfPowerUsage"));
        }

        /// <summary>
        /// Shows how domain edits on one subnet behave in order, including which duplicate names
        /// are refused and which domain stays the default.
        /// </summary>
        [Fact]
        public void DomainsJobCreatesRenamesAndDeletesDomainsAndRefusesAUsedName()
        {
            // The arguments are applied in order to one subnet: "+kind:name" adds, "kind:old=new"
            // renames, "default:kind:name" makes a domain the default and "-kind:name" deletes.
            // Each output line echoes the argument and then lists that kind's domains, or shows
            // "refused" and the exception.
            string result = Host.Run("hw-domains", "+sync:Sync-Domain_1", "+sync:SD_2", "+sync:SD_2", "+mrp:mrpdomain-1",
                "sync:SD_2=Sync-Domain_1", "sync:SD_2=SD_3", "default:sync:SD_3", "-sync:SD_3");

            // Trace: the second "+sync:SD_2" and the rename of SD_2 to Sync-Domain_1 are both
            // refused because the name is taken. The MRP line lists only mrpdomain-1 because each
            // line shows one kind. Deleting SD_3 while it is the default leaves Sync-Domain_1 as
            // the default again.
            Assert.Equal(Lines(
                "+sync:Sync-Domain_1: Sync-Domain_1 (default)",
                "+sync:SD_2: SD_2, Sync-Domain_1 (default)",
                "+sync:SD_2: refused, ArgumentException: The subnet has a domain named SD_2 already.",
                "+mrp:mrpdomain-1: mrpdomain-1 (default)",
                "sync:SD_2=Sync-Domain_1: refused, ArgumentException: The subnet has a domain named Sync-Domain_1 already.",
                "sync:SD_2=SD_3: SD_3, Sync-Domain_1 (default)",
                "default:sync:SD_3: SD_3 (default), Sync-Domain_1",
                "-sync:SD_3: Sync-Domain_1 (default)"), result);
        }

        /// <summary>
        /// Checks that an address overlapping another module's address is moved past it, and that
        /// inputs and outputs don't collide.
        /// </summary>
        [Fact]
        public void AddressesJobMovesAnAddressThatOverlapsAnotherModulesAddress()
        {
            string result = Host.Run("hw-addresses", "DI_1:I:0:16", "DQ_1:Q:0:8", "AI_1:I:1:32");

            // Trace: DI_1's 16 bits from I 0 cover bytes 0 and 1. DQ_1 at Q 0 is free because
            // outputs don't clash with inputs. AI_1 asked for I 1, which overlaps DI_1's byte 1,
            // so it is moved to byte 2, and its 32 bits cover bytes 2 to 5.
            Assert.Equal(Lines(
                "DI_1:I:0:16: free",
                "DQ_1:Q:0:8: free",
                "AI_1:I:1:32: taken, moved to I 2",
                "DI_1: I 0..1 (16 bits)",
                "DQ_1: Q 0..0 (8 bits)",
                "AI_1: I 2..5 (32 bits)"), result);
        }

        /// <summary>
        /// The job's argument is how long the form stays shown, in milliseconds, and it comes back
        /// in the first line. The picture's size is expected as 450 by 150 even when nothing is
        /// drawn.
        /// </summary>
        [Fact]
        public void SyncBandwidthJobShowsTheDomainsBandwidthPictureInAForm()
        {
            // Without a sync master among its participants the part leaves the picture blank.
            Assert.Equal(Lines("form 'Sync-Domain_1' shown for 300 ms", "bandwidth picture 450x150: nothing drawn"), Host.Run("hw-sync-bandwidth", "300"));
        }

        /// <summary>
        /// Shows that a sync domain which already has a controller interface picks up a device
        /// interface linked to it directly, not through its ACF.
        /// </summary>
        [Fact]
        public void ASyncDomainGivenAControllerInterfaceFirstTakesADeviceInterfaceLinkedLater()
        {
            // Attaches the DLCs first, so the facade and persistence loaded next are the ones
            // bound to the project context.
            Host.Run("hw-acfs");
            var facade = (HwcnBasicsFacade)Dlc.Load(HwcnBasicsFacade.ModelLoaderId);
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            // The ACF names are registered for the subnet and domain types before any such object
            // is fetched, so GetAcfByName on their ACF managers can resolve them.
            facade.RegisterAcfs(SubnetData.FullName, "AcfDomainManagement");
            facade.RegisterAcfs(DomainData.FullName, "AcfSyncDomain");
            // Setting ConfigObjectTypeName to SubnetData.FullName ties this core object to the
            // type the ACFs were registered under.
            ICoreObject subnet = context.CreateObject(SubnetData.TypeId, null, new CreateParams());
            CoreAttributeAccess.SetAttribute(subnet, "ConfigObjectTypeName", null, SubnetData.FullName);
            var management = (IAcfDomainManagement)facade.GetConfigObject(subnet).AcfManager.GetAcfByName("AcfDomainManagement");
            management.AddDomain("SD", PnDomainType.DomainTypeSync, true);
            // GetDomain returns a wrapper, and its ConfigObject is cast to reach the domain's own
            // ACF manager and core links.
            var domain = (ConfigObject)management.GetDomain("SD", PnDomainType.DomainTypeSync).ConfigObject;
            var acfDomain = (AcfDomain)domain.AcfManager.GetAcfByName("AcfSyncDomain");
            // Makes an untyped core object, names it, marks it as an interface submodule and sets
            // PnIoOperatingMode through the config object. Here the controller gets 1 and the
            // device 2.
            IConfigObject NewInterface(string name, uint operatingMode)
            {
                // An interface submodule (its type bit 13) of the operating mode.
                ICoreObject item = context.CreateObject(Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, null, new CreateParams());
                CoreAttributeAccess.SetAttribute(item, "Name", null, name);
                CoreAttributeAccess.SetAttribute(item, "DeviceItemType", typeof(IDeviceItemData).FullName, 1L << 13);
                IConfigObject configObject = facade.GetConfigObject(item);
                configObject.AttributeAccess.SetAnyAttribute("PnIoOperatingMode", operatingMode);
                return configObject;
            }

            // The controller goes in through the ACF first, so the domain already holds a
            // controller when the device arrives.
            acfDomain.AddIOControllerInterface(NewInterface("PLC_1", 1U));
            // A device interface: the IO device connector lies in it.
            IConfigObject device = NewInterface("IO device_1", 2U);
            // The connector is made as a child of the device's core object and then linked under
            // Elements, so it is found among the device interface's elements.
            ICoreObject connector = context.CreateObject(Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, device.CoreObject, new CreateParams());
            CoreAttributeAccess.SetAttribute(connector, "DeviceItemType", typeof(IDeviceItemData).FullName, 1L << 16);
            device.CoreObject.AddLink(DeviceItemData.Elements, connector);
            // Links the device straight into the domain's InterfaceSubmodules relation. The
            // assertion then shows the ACF's list follows the link and not only its own Add
            // methods.
            domain.AddLink((int)DomainData.InterfaceSubmodules, device);

            // IODeviceInterfaces holds core objects, so the device's core object is compared, not
            // its config object.
            Assert.Contains(device.CoreObject, acfDomain.IODeviceInterfaces);
        }

        /// <summary>
        /// The arguments give the MRP role of Device_1, Device_2 and Device_3 in that order.
        /// </summary>
        [Fact]
        public void MrpRolesJobFindsTheRingAndReportsASecondManager()
        {
            // Expected: a ring in the order Device_1, Device_3, Device_2, then one line per device
            // with its role, its two ring ports and its check result, and last the subnet's
            // result.
            Assert.Equal(Lines(
                "mrpdomain_1: 3 participants, rings: Device_1 - Device_3 - Device_2",
                "Device_1: manager, ports Port_1, Port_2: NoError",
                "Device_2: client, ports Port_1, Port_2: NoError",
                "Device_3: client, ports Port_1, Port_2: NoError",
                "PN/IE_1: NoError"),
                Host.Run("hw-mrp-roles", "manager", "client", "client"));

            // With two managers the subnet's line turns to Fail, and the output ends with the
            // message naming the subnet and the MRP domain.
            string twoManagers = Host.Run("hw-mrp-roles", "manager", "manager", "client");
            Assert.Contains("PN/IE_1: Fail", twoManagers);
            Assert.EndsWith("CC_ERROR_MRP_MORE_THAN_ONE_MANAGER on PN/IE_1 (mrpdomain_1)", twoManagers);
        }

        /// <summary>
        /// Shows that reading back an uploaded record with no MRP instance blocks keeps the
        /// interface's instance count.
        /// </summary>
        [Fact]
        public void AnUploadedV11MrpAdjustRecordKeepsTheInterfacesNumberOfMrpInstances()
        {
            Host.Run("hw-acfs");
            var facade = (HwcnBasicsFacade)Dlc.Load(HwcnBasicsFacade.ModelLoaderId);
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            // "PnInterface" is a type name used only here; the object below gets it as
            // ConfigObjectTypeName so AcfPnMrpIF applies to it.
            facade.RegisterAcfs("PnInterface", "AcfPnMrpIF");
            ICoreObject interfaceSubmodule = context.CreateObject(Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, null, new CreateParams());
            CoreAttributeAccess.SetAttribute(interfaceSubmodule, "ConfigObjectTypeName", null, "PnInterface");
            IConfigObject configInterface = facade.GetConfigObject(interfaceSubmodule);
            // The count is set to 2 before the upload, so a reset to any other value fails the
            // assertion.
            configInterface.AttributeAccess.SetAnyAttribute("PnMrpMaxInstances", 2u);

            // A PDInterfaceMrpDataAdjust record of block version 1.1 (byte 5) with no instance blocks.
            facade.CallMethod("SetInterfaceMrpParameterBlocks", configInterface, new Siemens.Automation.Basics.NameObjectCollection
                { ["SelectedDataset"] = 0x8052, ["PDInterfaceMrpDataBlockEntry"] = new byte[] { 0x02, 0x11, 0, 4, 1, 1, 0, 0 } }, out _);
            // Expects the count set before the call, not one taken from the record.
            Assert.Equal(2u, configInterface.AttributeAccess.GetAnyAttribute<uint>("PnMrpMaxInstances"));
        }

        /// <summary>
        /// Shows that an interface allowing two MRP instances, with no instance objects made, gives
        /// no ring ports for either instance.
        /// </summary>
        [Fact]
        public void AnInterfaceOfTwoMrpInstancesWithoutInstanceObjectsHasNoRingPortsForEither()
        {
            Host.Run("hw-acfs");
            var facade = (HwcnBasicsFacade)Dlc.Load(HwcnBasicsFacade.ModelLoaderId);
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            ICoreObject interfaceSubmodule = context.CreateObject(Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, null, new CreateParams());
            IConfigObject configInterface = facade.GetConfigObject(interfaceSubmodule);
            // Only the count is set; no instance objects exist under the interface.
            configInterface.AttributeAccess.SetAnyAttribute("PnMrpMaxInstances", 2);

            // The handler is built over the bare interface, and asking for instance 1 or 2 must
            // return an empty collection rather than throw.
            var handler = new Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp.MultipleMrpInterfaceSubmoduleHandler(configInterface);
            Assert.Empty(handler.GetSelectedPortsOfInstance(1));
            Assert.Empty(handler.GetSelectedPortsOfInstance(2));
        }

        /// <summary>
        /// Shows that an empty domain name is refused and that a sync domain and an MRP domain may
        /// share a name.
        /// </summary>
        [Fact]
        public void ADomainNeedsANameAndItsNameIsOnlyUniqueWithinItsKind()
        {
            Host.Run("hw-acfs");
            var facade = (HwcnBasicsFacade)Dlc.Load(HwcnBasicsFacade.ModelLoaderId);
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            facade.RegisterAcfs(SubnetData.FullName, "AcfDomainManagement");
            ICoreObject subnet = context.CreateObject(SubnetData.TypeId, null, new CreateParams());
            CoreAttributeAccess.SetAttribute(subnet, "ConfigObjectTypeName", null, SubnetData.FullName);
            var management = (IAcfDomainManagement)facade.GetConfigObject(subnet).AcfManager.GetAcfByName("AcfDomainManagement");

            // An empty name is refused with ArgumentException before any domain is made.
            Assert.Throws<ArgumentException>(() => management.AddDomain("", PnDomainType.DomainTypeSync, false));
            management.AddDomain("D", PnDomainType.DomainTypeSync, false);
            // Each kind of domain has names of its own.
            management.AddDomain("D", PnDomainType.DomainTypeMediaRedundancy, false);
            // The MRP "D" is the only domain of its kind and is expected to be that kind's
            // default, although false was passed. So the sync "D" of the same name neither blocked
            // it nor took its place.
            Assert.True(management.IsDefaultDomain(management.GetDomain("D", PnDomainType.DomainTypeMediaRedundancy), PnDomainType.DomainTypeMediaRedundancy));
        }

        /// <summary>
        /// Checks that a module is reached online through its station's CPU, that a station without
        /// one gives an empty result, and that an unknown method gives null.
        /// </summary>
        [Fact]
        public void TheLinkNavigatorFindsTheOnlineTargetThroughTheStationsCpuAndServesNoOtherMethod()
        {
            Host.Run("hw-acfs");
            var facade = (HwcnBasicsFacade)Dlc.Load(HwcnBasicsFacade.ModelLoaderId);
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            // Makes a device item as an Elements child of the parent and sets its DeviceItemType
            // through the config object, which the navigator reads.
            ICoreObject DeviceItem(ICoreObject parent, long deviceItemType)
            {
                ICoreObject item = context.CreateObject(Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, parent, new CreateParams { ChildRelationId = DeviceItemData.Elements });
                facade.GetConfigObject(item).AttributeAccess.SetAnyAttribute("DeviceItemType", deviceItemType);
                return item;
            }
            // Station one: a rack of type 1 holding the CPU (2 | 8) and an item of type 2 that
            // holds the CP (type 4). Station two has the same rack and a type-2 item, but no item
            // with 8.
            ICoreObject plcRack = DeviceItem(context.CreateObject(DeviceData.TypeId, null, new CreateParams()), 1);
            ICoreObject cpu = DeviceItem(plcRack, 2 | 8);
            ICoreObject cp = DeviceItem(DeviceItem(plcRack, 2), 4);
            ICoreObject pcStationCp = DeviceItem(DeviceItem(context.CreateObject(DeviceData.TypeId, null, new CreateParams()), 1), 2);
            var navigator = new Siemens.Welrator.HwConfiguration.Basics.LinkNavigator.LinkNavigator();

            // Starting at the nested CP, the navigator has to climb to the station and return
            // exactly the CPU, not the CP's own parent.
            Assert.Equal(new[] { cpu }, navigator.GetObjects(cp, "LinkNavigator", "GetOnlineTarget"));
            // A station without a CPU or head module is reached online through none.
            Assert.Empty(navigator.GetObjects(pcStationCp, "LinkNavigator", "GetOnlineTarget"));
            // A method name the navigator doesn't serve gives null, which tells it apart from the
            // empty result of a station with no online target.
            Assert.Null(navigator.GetObjects(cp, "LinkNavigator", "GetDevicesExt"));
        }

        /// <summary>
        /// Checks that an address range covers whole bytes, that inputs and outputs don't collide,
        /// and that a module never blocks itself.
        /// </summary>
        [Fact]
        public void AnAddressRangeCoversWholeBytesAndInputsAndOutputsLieApart()
        {
            Host.Run("hw-acfs");
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            ICoreObject device = context.CreateObject(DeviceData.TypeId, null, new CreateParams());
            ((CoreContext)context).SetTarget(device);
            ICoreObject first = context.CreateObject(Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, device, new CreateParams());
            ICoreObject second = context.CreateObject(Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, device, new CreateParams());
            // The first module gets an input range starting at byte 10 with 9 bits; the two
            // trailing zeros are passed as they are.
            AddressUtility.CreateAddress(first, IoType.Input, 10, 9, 0, 0);

            // 9 bits take bytes 10 and 11.
            Assert.False(AddressUtility.IsAddressFree(second, 11, 8, IoType.Input));
            // Byte 12 is the first one after the range, so an 8-bit input there is free.
            Assert.True(AddressUtility.IsAddressFree(second, 12, 8, IoType.Input));
            // The same bytes as outputs are free, since inputs and outputs are counted apart.
            Assert.True(AddressUtility.IsAddressFree(second, 10, 16, IoType.Output));
            // A module's own addresses don't take its bytes; a negative start is never free.
            Assert.True(AddressUtility.IsAddressFree(first, 10, 8, IoType.Input));
            Assert.False(AddressUtility.IsAddressFree(second, -1, 8, IoType.Input));
        }
        /// <summary>
        /// Finds a type by full name in the assembly that holds BlobCreator, under the
        /// PNFunctions.Common namespace, throwing if the name is absent. It then creates an
        /// instance with a public or non-public constructor matching the arguments; with none, the
        /// parameterless one is used.
        /// </summary>
        static object Pn(string type, params object[] args) => Activator.CreateInstance(typeof(Siemens.Welrator.HwConfiguration.Basics.Utilities.BlobCreator).Assembly.GetType("Siemens.Welrator.HwConfiguration.PNFunctions.Common." + type, true), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);

        /// <summary>
        /// Shows how port numbers are split into transmit port groups.
        /// </summary>
        [Fact]
        public void TheIrtFrameDataPutsPorts8To15InTheSecondTransmitPortGroup()
        {
            // A static non-public method, so it is fetched with NonPublic binding and invoked with
            // a null target.
            MethodInfo split = typeof(Siemens.Welrator.HwConfiguration.Basics.Utilities.BlobCreator).Assembly.GetType("Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbUtility", true).GetMethod("SplitPortsToTxPortGroups", BindingFlags.Static | BindingFlags.NonPublic);
            var groups = (List<List<int>>)split.Invoke(null, new object[] { new List<int> { 1, 9, 15, 16 }, 3 });
            // Expected: port 1 alone in the first group, 9 and 15 together in the second, 16 alone
            // in the third, each in input order. This matches groups of eight port numbers, with 8
            // to 15 in the second.
            Assert.Equal(new[] { "1", "9 15", "16" }, groups.Select(g => string.Join(" ", g)));
        }

        /// <summary>
        /// Checks that a sync block's length follows a rename and that an IOCR block takes its IOCS
        /// count from its own bytes.
        /// </summary>
        [Fact]
        public void ASyncBlocksLengthMatchesItsBytesAfterARenameAndAnIocrBlockReadsItsOwnIocsCount()
        {
            object sync = Pn("PDSyncDataStruct");
            PropertyInfo name = sync.GetType().GetProperty("SyncDomainName");
            // A long name is set before a short one, so the length has to follow the latest name
            // and not the first.
            name.SetValue(sync, "syncdomain-1");
            name.SetValue(sync, "sd2");
            // ToByteArray is a property here, and ParaBlockLength is expected to be the serialized
            // length minus four.
            Assert.Equal(((byte[])sync.GetType().GetProperty("ToByteArray").GetValue(sync)).Length - 4, sync.GetType().GetProperty("ParaBlockLength").GetValue(sync));

            // API, 1 IO data entry, reserved, 2 IOCS entries, reserved: 4 + 2 + 8 + 2 + 2 + 16 + 2 bytes.
            byte[] block = new byte[36];
            // Byte 5 is the low byte of the two-byte IO data count, which is 1.
            block[5] = 1;
            // Byte 17 is the low byte of the two-byte IOCS count, which is 2. It sits after 4 API
            // bytes, 2 count bytes, 8 bytes for the one entry and 2 reserved bytes.
            block[17] = 2;
            object iocr = Pn("IOCRAPISubblockStruct", block);
            // The block length comes out as 36, the whole buffer, only if both the IO data count
            // and the IOCS count are read from the block.
            Assert.Equal(36, iocr.GetType().GetProperty("BlockLength").GetValue(iocr));
        }

        /// <summary>
        /// Checks which I&amp;M attributes the job writes per subslot and that a version without a
        /// leading V is refused.
        /// </summary>
        [Fact]
        public void IDeviceGsdJobWritesTheWritableImRecordsForSubslotsBelow1001AndRefusesAVersionWithoutV()
        {
            // A fresh temp file takes the generated GSD. The job's output starts with a summary
            // line and then the submodule lines.
            string file = System.IO.Path.GetTempFileName();
            // The arguments are the GSDML version, the file, the writable I&M records, IM5
            // support, and then submodules as "slot.subslot", here 1.1 and 2.1001.
            // StringSplitOptions.None keeps empty entries, so the indexes match output lines.
            string[] lines = Host.Run("hw-idevice-gsd", "V2.32", file, "im=1,2,3", "im5", "1.1", "2.1001").Split(new[] { Environment.NewLine }, StringSplitOptions.None);

            // The summary names the file, the version and the file's line count.
            Assert.Equal(file + ": GSDML V2.32, 71 lines", lines[0]);
            Assert.Equal("  <VirtualSubmoduleItem SubmoduleIdentNumber=\"0x0\" FixedInSubslots=\"1\" ID=\"VSM_1_1\" Writeable_IM_Records=\"1 2 3\" IM5_Supported=\"true\" MayIssueProcessAlarm=\"false\">", lines[1]);
            // A port's subslot (1001 and above) gets no I&M records.
            Assert.Equal("  <VirtualSubmoduleItem SubmoduleIdentNumber=\"0x0\" FixedInSubslots=\"1001\" ID=\"VSM_2_1001\" IM5_Supported=\"true\" MayIssueProcessAlarm=\"false\">", lines[2]);
            // The version "2.32" has no leading V, and the refusal comes back as one line with the
            // exception's message.
            Assert.Equal("2.32: refused, ArgumentException: Invalid GSDML version", Host.Run("hw-idevice-gsd", "2.32", file, "1.1"));
            System.IO.File.Delete(file);
        }

        /// <summary>
        /// Shows the GSDML version from which each I&amp;M attribute is written.
        /// </summary>
        [Fact]
        public void IDeviceGsdWritesImRecordsFromV231AndIm5FromV232()
        {
            string file = System.IO.Path.GetTempFileName();

            // Under V2.3 neither attribute is written, although both were asked for. EndsWith
            // skips the summary line.
            Assert.EndsWith("ID=\"VSM_1_1\">", Host.Run("hw-idevice-gsd", "V2.3", file, "im=1,2", "im5", "1.1"));
            Assert.EndsWith("ID=\"VSM_1_1\" Writeable_IM_Records=\"1 2\">", Host.Run("hw-idevice-gsd", "V2.31", file, "im=1,2", "im5", "1.1"));
            System.IO.File.Delete(file);
        }

        /// <summary>
        /// Shows how the comparison pairs planned and online devices and how an order number
        /// wildcard is read.
        /// </summary>
        [Fact]
        public void TopologyCompareJobPairsByOrderNumberWildcardTypeIdAndNameAndKeepsAnUppercaseXLiteral()
        {
            // No IP addresses: the planned and the online devices have none, which the comparison lists as a difference.
            Assert.Equal(Lines(
                "io1 (1AB2 345-6CD78-9EF0, 0x002A0301): paired with io1 (1AB2 345-6CD78-9EF0, 0x002A0301), device matches, differences: IPAddress Error, ports differ: Port_1-Port 1, Port_2-Port 2",
                "io2 (1AB2 345-6CDx8-9EF0, 0x002A0301): paired with io2 (1AB2 345-6CD98-9EF0, 0x002A0301), device matches, differences: IPAddress Error, ports match: Port_1-Port 1, Port_2-Port 2",
                // Only lowercase x, y and z stand for one character: an uppercase X is a letter of the order number.
                "io3 (1AB2 345-6CDX8-9EF0, 0x002A0301): not paired, no online device's order number matches",
                "online, not paired: io3"),
                Host.Run("hw-topology-compare", "io1:1AB2 345-6CD78-9EF0:0x002A0301::2", "io2:1AB2 345-6CDx8-9EF0:0x002A0301::2", "io3:1AB2 345-6CDX8-9EF0:0x002A0301::2",
                    "--", "io2:1AB2 345-6CD98-9EF0:0x002A0301::2", "io1:1AB2 345-6CD78-9EF0:0x002A0301::3", "io3:1AB2 345-6CD58-9EF0:0x002A0301::2"));
        }

        /// <summary>
        /// Shows that a device without an order number is paired by name and that a matching order
        /// number alone doesn't pair a device.
        /// </summary>
        [Fact]
        public void TopologyComparePairsAPassiveDeviceByNameAndNeedsTheTypeIdOnceTheOrderNumberMatches()
        {
            // io4's type ids differ (0x002A0301 planned, 0x002A0302 online), so its matching order
            // number alone doesn't pair it.
            Assert.Equal(Lines(
                // No order number and a PC system's type id: a passive device, paired among the online devices without order number.
                "pc1 (, 0x002A0202): paired with pc1 (, 0x002A0202), device matches, differences: none, ports match: Port_1-Port 1",
                "io4 (1AB2 345-6CD78-9EF0, 0x002A0301): not paired, order number matches io4, but none with the same type id and station name",
                "online, not paired: io4"),
                Host.Run("hw-topology-compare", "pc1::0x002A0202::1", "io4:1AB2 345-6CD78-9EF0:0x002A0301::1",
                    "--", "pc1::0x002A0202::1", "io4:1AB2 345-6CD78-9EF0:0x002A0302::1"));
        }

        /// <summary>
        /// Checks that a measured cable delay is copied into both planned ports of that cable.
        /// </summary>
        [Fact]
        public void TopologyCompareJobTakesTheMeasuredCableDelayOverIntoBothPlannedPorts()
        {
            // Cables come after a second "--" as "device.port-device.port", with "@delay" in ns
            // when one was measured.
            string result = Host.Run("hw-topology-compare", "io5:1AB2 345-6CD78-9EF0:0x002A0301::2", "io6:1AB2 345-6CD78-9EF0:0x002A0302::2",
                "--", "io5:1AB2 345-6CD78-9EF0:0x002A0301::2", "io6:1AB2 345-6CD78-9EF0:0x002A0302::2", "--", "io5.2-io6.1@1200", "io5.1-io6.2");

            // A cable without a measured delay gives both its ports none.
            Assert.EndsWith(Lines(
                "io5 after take-over: Port_1 to none, 0 ns, Port_2 to none, 1200 ns",
                "io6 after take-over: Port_1 to none, 1200 ns, Port_2 to none, 0 ns"), result);
        }

        /// <summary>
        /// Checks that a device's configuration id bytes and discriminator bytes both come from its
        /// data record, unchanged by reading.
        /// </summary>
        [Fact]
        public void TheDataRecordsOfADeviceGiveTheSameBytesEachTimeTheyAreRead()
        {
            // A device holding one lean module, which holds one submodule. Every stub reports the
            // same single record.
            var submodule = new AdapterObject { IsSubmodule = true };
            var device = new AdapterObject { Elements = { new AdapterObject { IsModuleLean = true, Elements = { submodule } } } };
            // The 0 and false are passed as they are; the interpreter walks the stub tree from the
            // device.
            var interpreter = new DataRecordsConfInterpreter(device, 0, false);

            // The AR UUID reads the configuration id's bytes and then the discriminator's of one interpreter.
            Assert.Equal(new byte[] { 1, 2 }, interpreter.GetConfigIdBytes());
            // Both calls must give the stub record's bytes, so reading the configuration id first
            // doesn't change what the discriminator reads.
            Assert.Equal(new byte[] { 1, 2 }, interpreter.GetDiscriminatorBytes());
        }

        /// <summary>An object of a device's adapter model with one data record (index 0x8000: 1, 2).</summary>
        sealed class AdapterObject : IAdapterObject
        {
            /// <summary>
            /// A concrete list so collection initializers can add children; the interface sees it
            /// only as IEnumerable through the explicit member below.
            /// </summary>
            public List<IAdapterObject> Elements { get; } = new List<IAdapterObject>();
            IEnumerable<IAdapterObject> IAdapterObject.Elements => Elements;
            public bool IsModuleLean { get; set; }
            public bool IsSubmodule { get; set; }
            public bool IsIOSubmodule => false;
            public bool IsNetworkParameters => false;
            /// <summary>
            /// Every adapter attribute reads as the empty string.
            /// </summary>
            public string GetAdapterAttributeString(string attributeName) => string.Empty;
            /// <summary>
            /// Ignores the list name and returns a new array each call, so one reader can't change
            /// the bytes another reads.
            /// </summary>
            public IEnumerable<KeyValuePair<uint, byte[]>> GetDataRecords(string recordListName) =>
                new[] { new KeyValuePair<uint, byte[]>(0x8000u, new byte[] { 1, 2 }) };
        }

        /// <summary>
        /// Checks that tags are compared by name and that a server offering other tags is reported.
        /// </summary>
        [Fact]
        public void OpcTagCompareJobFindsTheGroupsServerWithOtherTags()
        {
            // The tags are compared by name, in any order.
            Assert.Equal("OPC_1: the group's servers offer the same tags", Host.Run("hw-opc-tag-compare", "OPC_1=t1,t2", "OPC_2=t2,t1"));
            // OPC_3 offers only t1, so it is reported against the group's first server, OPC_1.
            Assert.Equal("OPC_1: OPC_3 offers other tags", Host.Run("hw-opc-tag-compare", "OPC_1=t1,t2", "OPC_2=t1,t2", "OPC_3=t1"));
        }

        /// <summary>
        /// Checks that switching a port to a partner set by the user program is stored on the port.
        /// </summary>
        [Fact]
        public void APortsCommandTargetStoresThatThePartnerIsSetByTheUserProgram()
        {
            Host.Run("hw-acfs");
            var facade = (HwcnBasicsFacade)Dlc.Load(HwcnBasicsFacade.ModelLoaderId);
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            IConfigObject port = facade.GetConfigObject(context.CreateObject(Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, null, new CreateParams()));
            var processor = new Siemens.Automation.CommonServices.CommandProcessor();
            // The command target reads the port and the selection flag from these named arguments.
            var arguments = new Siemens.Automation.Basics.NameObjectCollection { ["Port"] = port, ["Hwcn.IsProgrammablePeerSelected"] = true };

            // The command is made for the port's core object and run through a processor with a
            // new PortInterconnectionCommandTarget.
            processor.Execute(processor.CreateCommand("Hwcn.SwitchBetweenAnyPartnerPartnerSetByUserProgram", port.CoreObject, arguments,
                new Siemens.Welrator.HwConfiguration.PNFunctions.Port.PNBasic.PortInterconnectionCommandTarget()));
            // Read with the default false, so the assertion fails if the command never wrote the
            // attribute.
            Assert.True(port.AttributeAccess.GetAnyAttribute<bool>("PnIoProgrammablePeer", new AttributeAccessCode(), false));
        }

        /// <summary>
        /// Checks that an uploaded IOCR record too short for its block count is left unread; there
        /// is no assertion, so the test passes when the call returns without an exception.
        /// </summary>
        [Fact]
        public void AnIePbLinksUploadedIocrRecordTooShortForItsBlockCountIsLeftUnread()
        {
            Host.Run("hw-acfs");
            // The type is taken from the attached part whose assembly name is given, and GetType's
            // true throws if it is absent.
            Type link = Host.Parts.Single(p => p.GetName().Name == "001_SiemensWelratorHwConfigurationPN").GetType("Siemens.Welrator.HwConfiguration.PNFunctions.IEPBLink.AcfPnDeviceIFBaseLink", true);
            // Non-public instance method, so it is fetched with NonPublic binding and called
            // through Invoke.
            MethodInfo set = link.GetMethod("SetIoDevParamData", BindingFlags.Instance | BindingFlags.NonPublic);

            // 8 bytes: the record format and the object UUID; the block count behind them is missing.
            set.Invoke(Activator.CreateInstance(link, new object[] { null }), new object[] { false, new Dictionary<uint, byte[]> { [0x3102] = new byte[8] }, null });
        }

        /// <summary>
        /// Checks where a go-to for the device interface's update time leads.
        /// </summary>
        [Fact]
        public void AGoToTheDeviceInterfacesUpdateTimeOpensItsIoCyclePage()
        {
            Type pvc = Host.Parts.Single(p => p.GetName().Name == "001_SiemensWelratorHwConfigurationPN").GetType("Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PnIOIFDecentralPvc", true);
            var methodData = new Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.MethodData();

            // A static method that fills methodData for the attribute name given.
            pvc.GetMethod("SetGoToInformation").Invoke(null, new object[] { methodData, "PnUpdateTime" });
            // Assert.Equal takes the boxed ReturnValue, so true must be stored as a bool.
            Assert.Equal(true, methodData.ReturnValue);
            Assert.Equal("sec_IoCycleHeader", methodData.Arguments["TreeNodeId"]);
        }

        /// <summary>
        /// Checks that changing only the reduction ratio counts as a time change.
        /// </summary>
        [Fact]
        public void AnIoDevicesReductionRatioChangedAloneIsATimeChange()
        {
            Host.Run("hw-acfs");
            var facade = (HwcnBasicsFacade)Dlc.Load(HwcnBasicsFacade.ModelLoaderId);
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            ICoreObject connector = context.CreateObject(Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, null, new CreateParams());
            IConfigObject configConnector = facade.GetConfigObject(connector);
            configConnector.AttributeAccess.SetAnyAttribute("PnIoUserAdjustedUpdTime", 128L);
            configConnector.AttributeAccess.SetAnyAttribute("PnIoDeviceLocalReductionRatio", 4L);
            Type tracker = Host.Parts.Single(p => p.GetName().Name == "001_SiemensWelratorHwConfigurationPN").GetType("Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.TimeChangeTracker.TimeChangeTracker", true);
            // The tracker is built after both values are set, so 128 and 4 are its starting point.
            object timeChangeTracker = Activator.CreateInstance(tracker, connector);

            // 4 ms at send clock factor 64 instead of 32: the update time stays 128, the ratio halves.
            configConnector.AttributeAccess.SetAnyAttribute("PnIoDeviceLocalReductionRatio", 2L);
            // Only the ratio changed, from 4 to 2, and IsChanged must be true.
            Assert.True((bool)tracker.GetProperty("IsChanged").GetValue(timeChangeTracker));
        }

        /// <summary>
        /// Checks that a tag whose target can't be resolved is not counted as belonging to a CPU.
        /// </summary>
        [Fact]
        public void AConstantTagWhoseTargetIsUnresolvedDoesNotBelongToACpu()
        {
            Host.Run("hw-acfs");
            var facade = (HwcnBasicsFacade)Dlc.Load(HwcnBasicsFacade.ModelLoaderId);
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            ICoreObject tag = context.CreateObject(Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, null, new CreateParams());
            ICoreObject cpu = context.CreateObject(Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, null, new CreateParams());
            // The CPU gets the same 2 | 8 device item type as the CPU in the link navigator test;
            // the tag and the CPU are not linked.
            facade.GetConfigObject(cpu).AttributeAccess.SetAnyAttribute("DeviceItemType", 2L | 8L);
            MethodInfo belongs = typeof(HwcnBasicsFacade).Assembly.GetType("Siemens.Welrator.HwConfiguration.PNFunctions.Common.IntegratedSharedIAndIoDeviceService", true)
                .GetMethod("TagBelongsToDevice", BindingFlags.Static | BindingFlags.NonPublic);

            // The tag lies in no target, so its target is null.
            Assert.False((bool)belongs.Invoke(null, new object[] { tag, cpu }));
        }

        /// <summary>
        /// Checks which head module versions are offered for the PISD conversion.
        /// </summary>
        [Fact]
        public void OnlyAGsdHeadmoduleStoredFrom5010Below5014IsOfferedForThePisdConversion()
        {
            Host.Run("hw-acfs");
            var facade = (HwcnBasicsFacade)Dlc.Load(HwcnBasicsFacade.ModelLoaderId);
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            ICoreObject DeviceItem(ICoreObject parent, long deviceItemType)
            {
                ICoreObject item = context.CreateObject(Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, parent, new CreateParams { ChildRelationId = DeviceItemData.Elements });
                facade.GetConfigObject(item).AttributeAccess.SetAnyAttribute("DeviceItemType", deviceItemType);
                return item;
            }
            ICoreObject rack = DeviceItem(context.CreateObject(DeviceData.TypeId, null, new CreateParams()), 1);
            // The rack offers positions 0 to 4, so the head module's position 100 is outside them.
            facade.GetConfigObject(rack).AttributeAccess.SetAnyAttribute("AvailablePositionNumbers", "0-4");
            ICoreObject headmodule = DeviceItem(rack, 2);
            // A slot the rack doesn't offer: the parking place.
            facade.GetConfigObject(headmodule).AttributeAccess.SetAnyAttribute("PositionNumber", 100);
            facade.GetConfigObject(headmodule).AttributeAccess.SetAnyAttribute("Subtype", "GSDML.IODevice");
            Type helper = Host.Parts.Single(p => p.GetName().Name == "001_SiemensWelratorHwConfigurationPN").GetType("Siemens.Welrator.HwConfiguration.PNFunctions.Conversion.UpgradePisdCapableDevice.UpgradePisdCapableDeviceHelper", true);
            // Calls the static helper with the head module and a conversion info that gives the
            // same version for every type.
            bool Offered(string version) => (bool)helper.GetMethod("IsHeadmoduleFromV18GsdBasedOnParkplatz").Invoke(null, new object[] { headmodule, new OldVersionInfo(version) });

            // One version inside the range the test name gives, one below it and one at its upper
            // end, which is excluded.
            Assert.True(Offered("5.0.0.12"));
            Assert.False(Offered("5.0.0.9"));
            Assert.False(Offered("5.0.0.14"));
        }

        /// <summary>A conversion that reports one old version for every type.</summary>
        sealed class OldVersionInfo : Siemens.Automation.ObjectFrame.Conversion.IConvertInfo
        {
            readonly Version m_Version;
            public OldVersionInfo(string version) { m_Version = new Version(version); }
            public void Output(Siemens.Automation.ObjectFrame.Conversion.MessageType messageType, Siemens.Automation.Basics.MultiLanguageString message) { }
            public Version GetOldVersion(Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo objectType) => m_Version;
            public Version GetNewVersion(Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo objectType) => m_Version;
            public Siemens.Automation.ObjectFrame.Conversion.IConvertStates GetConvertStates() => null;
            public int GetAlreadyPassedHookCycle(ICoreObject coreObject) => 0;
        }

        /// <summary>
        /// Checks that the table service attached to the project uses the project's facade.
        /// </summary>
        [Fact]
        public void TheDxTableServiceAttachedToTheProjectServesTheProjectsFacade()
        {
            Host.Run("hw-acfs");
            var service = (Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas.PnDxTableService)Dlc.Load("Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas.PnDxTableService");

            // Assert.Same compares references, so the service must hand back the very facade
            // instance Dlc.Load returns.
            Assert.Same(Dlc.Load(HwcnBasicsFacade.ModelLoaderId), service.GetHwcnBasicsFacade());
        }

        /// <summary>
        /// Like Pn, but takes a path relative to PNFunctions and returns the type, throwing if it
        /// is absent.
        /// </summary>
        static Type PnType(string name) => typeof(Siemens.Welrator.HwConfiguration.Basics.Utilities.BlobCreator).Assembly.GetType("Siemens.Welrator.HwConfiguration.PNFunctions." + name, true);

        /// <summary>
        /// Checks that an F-proxy's telegram field, built from the core object, shows the linked
        /// drive's type name.
        /// </summary>
        [Fact]
        public void AnFProxysTelegramFieldMadeFromTheCoreObjectShowsTheDrivesTypeName()
        {
            Host.Run("hw-acfs");
            var facade = (HwcnBasicsFacade)Dlc.Load(HwcnBasicsFacade.ModelLoaderId);
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            ICoreObject proxy = context.CreateObject(Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, null, new CreateParams());
            ICoreObject drive = context.CreateObject(Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, null, new CreateParams());
            facade.GetConfigObject(drive).AttributeAccess.SetAnyAttribute("TypeName", "Telegram 30");
            // The drive is linked under TransferredIOData, and the controller reaches its TypeName
            // through that link.
            proxy.AddLink(ConfigDeviceItemData.TransferredIOData, drive);
            // The first constructor argument is null; the proxy's core object alone has to give
            // the value.
            var controller = (Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping.DetailsPropertyControllerBase)Activator.CreateInstance(
                PnType("IDevice.SimotionFProxy.Details.FProxyIDeviceTelegrammNameController"), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { null, proxy }, null);

            Assert.Equal("Telegram 30", controller.PropertyAdapter.PropertyValue);
        }

        /// <summary>
        /// Checks that the PISD assignment list gives its "not assigned" entry a value of its own.
        /// </summary>
        [Fact]
        public void ThePisdAssignmentsNotAssignedEntryHasAValueOfItsOwn()
        {
            Host.Run("hw-acfs");
            var facade = (HwcnBasicsFacade)Dlc.Load(HwcnBasicsFacade.ModelLoaderId);
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            ICoreObject device = context.CreateObject(Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, null, new CreateParams());
            // Made with the device's config object, an empty list and two nulls, so no controller
            // can be picked.
            object extension = Activator.CreateInstance(PnType("IntegratedSharedDevice.IntegratedSharedDeviceAcfExtension"), BindingFlags.Instance | BindingFlags.NonPublic, null,
                new object[] { facade.GetConfigObject(device), new List<ICoreObject>(), null, null }, null);
            // The inner adapter for the device is made with the owner text "owner".
            object inner = extension.GetType().GetMethod("CreateIntegratedSharedAccessPropertyAdapter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(extension, new object[] { device, "owner" });
            // The PISD-capable device's adapter over the integrated one; building it sets its owner.
            var adapter = (Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.PropertyAdapterBase)Activator.CreateInstance(
                PnType("IODevice.SharedDevice.PISD.Adapter.CompatibleSharedAccessThinPropertyAdapter"), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { inner }, null);

            // No controller to pick: "outside of the project" (viewed as a module) and "not assigned".
            Assert.Equal(new object[] { (uint)SharedIoAssignment.MODULE_IO, (uint)SharedIoAssignment.NotAssigned }, adapter.NamedValues.Select(v => v.Value).OrderBy(v => v));
        }

        /// <summary>
        /// Checks that for a project older than V12, the alarm filter checkbox gives back what the
        /// user set.
        /// </summary>
        [Fact]
        public void TheAlarmFilterCheckBoxOfAProjectBeforeV12KeepsWhatTheUserSet()
        {
            Host.Run("hw-acfs");
            var facade = (HwcnBasicsFacade)Dlc.Load(HwcnBasicsFacade.ModelLoaderId);
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            IConfigObject configInterface = facade.GetConfigObject(context.CreateObject(Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, null, new CreateParams()));
            // The view's constructor reads texts of resources the build doesn't hold: its handlers run on the interface alone.
            object pvc = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNBasic.PnBasicIFPvc));
            // The view's ConfigObject property is read-only, so its backing field is set directly
            // to point the handlers at the interface.
            typeof(Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.PropertyViewControllerBase).GetField("<ConfigObject>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(pvc, configInterface);
            // An old project: the framework's release management service, loaded as it would be, tells V11.
            bool loaded = facade.ReleaseManagementService != null;
            object release = Dlc.Load("Siemens.Automation.CommonServices.ReleaseManagement.ReleaseManagementService");
            FieldInfo version = release.GetType().GetField("<ProjectCompatibilityVersion>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic);
            object current = version.GetValue(release);
            // The old version is saved first and restored in the finally block, because the
            // service stays shared with later tests.
            version.SetValue(release, new Version(11, 0));
            try
            {
                // Sets and reads back true, then false, so a getter that always returns one value
                // fails.
                foreach (bool check in new[] { true, false })
                {
                    pvc.GetType().GetMethod("SetHandlerObFilterModeCheckBox", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pvc, new object[] { null, check });
                    Assert.Equal(check, pvc.GetType().GetMethod("GetHandlerObFilterModeCheckBox", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pvc, new object[] { null }));
                }
            }
            finally
            {
                version.SetValue(release, current);
                if (!loaded)
                    Dlc.Unload(release);
            }
        }

        /// <summary>
        /// Checks that the DC maximum for GSD devices takes the smallest item maximum and rounds it
        /// down to whole base units.
        /// </summary>
        [Fact]
        public void TheDcMaximumOfGsdDevicesRoundsTheSmallestItemMaximumDownToWholeBaseUnits()
        {
            Type acf = PnType("PNInterface.PNIsochron.AcfPnIsochronIFDecentralGsd");
            Type boundaries = acf.GetNestedType("TiToBoundaries", BindingFlags.NonPublic);
            // The nested type is non-public, so the list is built through MakeGenericType to match
            // the method's parameter.
            var list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(boundaries));
            foreach (uint dcMax in new uint[] { 10, 12 })
            {
                // Created through its non-public default constructor, then T_DC_Max is set by
                // reflection.
                object item = Activator.CreateInstance(boundaries, true);
                boundaries.GetField("T_DC_Max").SetValue(item, dcMax);
                list.Add(item);
            }
            MethodInfo calculate = acf.GetMethod("CalculateReturnValue", BindingFlags.Static | BindingFlags.NonPublic);

            // 10 over base 4: 2 whole base units.
            Assert.Equal(2L, calculate.Invoke(null, new object[] { Enum.Parse(PnType("PNInterface.PNIsochron.IsochronParameter"), "PnIsoT_DC_MAX"), 1, 4u, list }));
        }

        /// <summary>
        /// Checks that registering a transfer module table's handlers twice still validates an edit
        /// only once.
        /// </summary>
        [Fact]
        public void ATransferModuleTableRegisteredAgainAfterAnUpdateValidatesAnEditOnce()
        {
            Host.Run("hw-acfs");
            var facade = (HwcnBasicsFacade)Dlc.Load(HwcnBasicsFacade.ModelLoaderId);
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            IConfigObject module = facade.GetConfigObject(context.CreateObject(Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, null, new CreateParams()));
            var grid = new Siemens.Automation.UI.Controls.Grid.Grid();
            // The grid is created before it is handed to the view data, whose handlers attach to
            // its body.
            grid.Create();
            Type viewDataType = PnType("TransferModule.TransferModuleViewData");
            object viewData = Activator.CreateInstance(viewDataType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { module, module }, null);
            viewDataType.GetProperty("Grid", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(viewData, grid);

            viewDataType.GetMethod("RegisterEventHandlers", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(viewData, null);
            // The second call stands for the update; it must replace the handler, not add another.
            viewDataType.GetMethod("RegisterEventHandlers", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(viewData, null);
            var endEdit = (Delegate)typeof(Siemens.Automation.UI.Controls.Grid.Grid).GetField("EndEdit", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(grid.Body);
            // EndEdit is read from its non-public field on the body, and exactly one handler must
            // remain.
            Assert.Single(endEdit.GetInvocationList());
            ((IDisposable)viewData).Dispose();
            // Dispose must remove the last handler, leaving the field null.
            Assert.Null(typeof(Siemens.Automation.UI.Controls.Grid.Grid).GetField("EndEdit", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(grid.Body));
        }
    }
}

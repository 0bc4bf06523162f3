/*
 * Converts a tree of hardware configuration nodes into the containers, modules and master systems
 * of a station. The public conversion method binds the factory to the station, then walks the host
 * node, its children and all deeper descendants, always a parent before its children. It passes
 * each node to HandleNodeTypes, which picks a factory call from the node's type flags, peripheral
 * kind, hierarchy level and subtype text, and fills shared lists. ASi masters are also listed
 * apart for a step after the walk. The station is initialised only when the walk ends in success,
 * and Init must run first to supply the factory, services and compatibility version.
 */
namespace Siemens.Welrator.Rse.Logic.Hardware
{
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.RSE.Interfaces.Adapter;
    using Siemens.Welrator.Rse.Interfaces;
    using Siemens.Welrator.Rse.Interfaces.Adapter;
    using Siemens.Welrator.Rse.Interfaces.Exceptions;
    using Siemens.Welrator.Rse.Interfaces.Logic;
    using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
    using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
    using Siemens.Welrator.Rse.Interfaces.StlStructures;
    using Siemens.Welrator.Rse.Logic.Adapter;
    using System;
    using System.Collections.Generic;


    /// <summary>
    /// Keeps state between calls: the subsystem counter holds whatever value the factory leaves in
    /// it, so a second conversion on the same instance continues from there unless Init is called
    /// again.
    /// </summary>
    internal class HardwareAnalysis : Siemens.Welrator.Rse.Interfaces.Logic.Hardware.IHardwareAnalysis
    {
        /// <summary>
        /// Running subsystem id, passed by reference to every ASi master creation call, so each
        /// call sees and may update the value left by the previous one; Init sets it to 2001.
        /// </summary>
        private int m_MaxSubsystemId;
        /// <summary>
        /// Kept from Init, handed to station.Init after a successful conversion, and queried once
        /// in Init for the project Version.
        /// </summary>
        private IServiceProvider m_ServiceProvider;
        /// <summary>
        /// Major part of the Version service, or -1 when none is available; any value below 12,
        /// including -1, makes HandleNodeTypes run the ASi version check on every node.
        /// </summary>
        private int m_iProjectCompatibilityVersion;
        /// <summary>
        /// Builds every container, module and master system; it is bound to the station at the
        /// start of each conversion and unbound again when a conversion ends without success.
        /// </summary>
        private IModuleFactory m_ModuleFactory;

        /// <summary>
        /// Must be called before any conversion, because the conversion and node handling methods
        /// use the factory and the compatibility version without checking them. A null service
        /// provider throws before any field changes, while a null factory throws after the service
        /// provider has already been stored.
        /// </summary>
        public void Init(IServiceProvider serviceProvider, IModuleFactory moduleFactory)
        {
            m_ServiceProvider = serviceProvider ?? throw new ArgumentNullException("serviceProvider");
            m_ModuleFactory = moduleFactory ?? throw new ArgumentNullException("moduleFactory");

            Version version;
            int max_subsystemid = 1000;
            // Worked value: (1000 + 1) / 1000 is 1 in integer division, plus 1 gives 2, times 1000
            // gives 2000, plus 1 gives 2001, so the counter always starts at 2001 after Init.
            max_subsystemid = ((max_subsystemid + 1) / 1000 + 1) * 1000 + 1;
            m_MaxSubsystemId = max_subsystemid;

            // Reset first, so a provider without a Version service, or a repeated Init with
            // another provider, leaves -1 instead of an older version.
            m_iProjectCompatibilityVersion = -1;
            if (m_ServiceProvider != null)
            {
                version = m_ServiceProvider.GetService(typeof(Version)) as Version;
                // default(Version) is null, so this is a null test on the as cast, which yields
                // null both when no service is registered and when the service object is not a
                // Version.
                if (default(Version) != version)
                {
                    m_iProjectCompatibilityVersion = version.Major;
                }
            }
        }

        /// <summary>
        /// Convenience overload: forwards null as the alarm manager, which station.Init receives if
        /// the conversion succeeds.
        /// </summary>
        public void ConvertDiagNodesIntoHardwareProjection(
            ref IStation station,
            INodeBaseInfo hostNode,
            IRseSettingsProxy rseSettings,
            IFeedbackLog compileOutputLog)
        {
            ConvertDiagNodesIntoHardwareProjection(
                    ref station,
                    hostNode,
                    rseSettings,
                    compileOutputLog,
                    null);
        }

        /// <summary>
        /// The station is passed by reference because the caller's variable is set to null when the
        /// walk ends with result false; on success the same instance is initialised with the
        /// collected lists. HandleNodeTypes itself reports false only from its version check.
        /// Exceptions thrown while handling nodes leave this method before either outcome, so the
        /// factory stays bound to the station and station.Init does not run.
        /// </summary>
        public void ConvertDiagNodesIntoHardwareProjection(
            ref IStation station,
            INodeBaseInfo hostNode,
            IRseSettingsProxy rseSettings,
            IFeedbackLog compileOutputLog,
            IDiagnosticAlarmManager alarmManager)
        {
            // hostNode is required, since its Children collection is read unconditionally further
            // down.
            if (hostNode == null)
            {
                throw new ArgumentNullException("hostNode");
            }
            bool result = true;
            // Binding happens before any other factory call in the walk; the failure path at the
            // end undoes it by binding null.
            m_ModuleFactory.SetStation(station);
            // The four lists are filled in visiting order by HandleNodeTypes and reach
            // station.Init only on success; asiCPMasterList holds just the ASi master modules,
            // each of which is also added to modules.
            IList<IModuleContainer> containers = new List<IModuleContainer>();
            IList<IModule> modules = new List<IModule>();
            IList<IMasterSystem> masterSystems = new List<IMasterSystem>();
            List<IModule> asiCPMasterList = new List<IModule>();

            // The host node itself is converted only when its device item type is a CPU; otherwise
            // it contributes nothing, result stays true and only its descendants are handled.
            if (hostNode != null && hostNode.DeviceItemType != null && hostNode.DeviceItemType.Cpu)
            {
                result = HandleNodeTypes(containers,
                        modules,
                        masterSystems,
                        hostNode,
                        compileOutputLog,
                        asiCPMasterList);
            }

            if (result)
            {
                // Each direct child is handled before its own children, so its container or module
                // exists in the lists before any grandchild is classified.
                foreach (INodeBaseInfo child in hostNode.Children)
                {
                    if (child != null)
                    {
                        result = HandleNodeTypes(containers,
                                modules,
                                masterSystems,
                                child,
                                compileOutputLog,
                                asiCPMasterList);
                    }

                    // Stops the walk over the remaining children as soon as handling a child
                    // returns false.
                    if (!result)
                    {
                        break;
                    }

                    foreach (INodeBaseInfo childOfChild in child.Children)
                    {
                        if (childOfChild != null)
                        {
                            // The grandchild and its whole subtree are converted recursively;
                            // result is true on entry to this inner loop, so the &= has the same
                            // effect as assigning the returned value.
                            result &= ConvertNodeIntoProjectedHardware(
                                    childOfChild,
                                    station,
                                    containers,
                                    modules,
                                    masterSystems,
                                    compileOutputLog,
                                    asiCPMasterList);
                        }
                        // The first grandchild subtree that returns false ends this inner loop.
                        if (!result)
                        {
                            break;
                        }
                    }
                }
            }

            // Only a walk that ends with result true initialises the station; the dummy ASi slave
            // step is given the modules list before station.Init receives that same list.
            if (result)
            {
                // After conversion of all rse modules some analysis of these modules must be done.
                m_ModuleFactory.AddDummyASiSlavesto64(asiCPMasterList, modules);

                // The station gets the lists built above, the service provider stored by Init and
                // the alarm manager of this overload, which is null when called through the
                // shorter one.
                station.Init(
                        containers,
                        modules,
                        masterSystems,
                        rseSettings,
                        m_ServiceProvider,
                        alarmManager);
            }
            else
            {
                // On failure the factory is unbound and the caller's station reference is cleared,
                // so nothing collected during this walk reaches a station and the local lists are
                // dropped.
                m_ModuleFactory.SetStation(null);

                station = null;
            }
        }

        /// <summary>
        /// Passes the node straight to the factory; nothing else in this class depends on this call
        /// having been made.
        /// </summary>
        public void ExportTopNode(INodeBaseInfo topNode)
        {
            m_ModuleFactory.ExportTopNode(topNode);
        }


        /// <summary>
        /// Converts one node and then each of its children with their subtrees, depth first,
        /// visiting every node before its descendants. A null node yields false and is not
        /// descended into, so a null entry in any Children collection below the grandchild level
        /// ends its parent's loop with false. A node the version check rejects is not descended
        /// into either, and the first child subtree returning false stops the loop and is returned.
        /// </summary>
        private bool ConvertNodeIntoProjectedHardware(
           INodeBaseInfo node, IStation station,
           IList<IModuleContainer> containers,
           IList<IModule> modules,
           IList<IMasterSystem> masterSystems,
           IFeedbackLog compileOutputLog,
           List<IModule> asiCPMasterList)
        {
            bool result = false;
            if (node != null)
            {
                result = HandleNodeTypes(containers,
                        modules,
                        masterSystems,
                        node,
                        compileOutputLog,
                        asiCPMasterList);
            }

            // Children are only visited when the node itself was handled with success.
            if (result)
            {
                foreach (INodeBaseInfo child in node.Children)
                {
                    result &= ConvertNodeIntoProjectedHardware(
                            child,
                            station,
                            containers,
                            modules,
                            masterSystems,
                            compileOutputLog,
                            asiCPMasterList);
                    if (!result)
                    {
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Classifies one node and asks the factory for the matching container, module or master
        /// system, adding what it gets to the shared lists; nodes it does not convert are simply
        /// left out. It returns false only when the version check rejects the node; every other
        /// path in this method returns true or throws RseException for an unexpected peripheral
        /// kind or a missing container. Several decisions read the node's parent and the parent's
        /// associated component, and the traversal methods always visit a parent before its
        /// children.
        /// </summary>
        private bool HandleNodeTypes(
            IList<IModuleContainer> containers,
            IList<IModule> modules,
            IList<IMasterSystem> masterSystems,
            INodeBaseInfo node,
            IFeedbackLog compileOutputLog,
            List<IModule> asiCPMasterList)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            IRSEDeviceItemType type = node.DeviceItemType;
            // subtype becomes the subtype's text, or stays empty when the node has no subtype, so
            // the string comparisons below never see null; tests of subtype flags still check
            // node.Subtype for null on their own.
            string subtype = "";

            // make sure subtype is valid before converting it into string
            if (null != node.Subtype)
            {
                subtype = node.Subtype.ToString();
            }
            subtype = subtype ?? "";
            // The version check comes before every other test, so even a node that would be
            // skipped later can make the conversion fail. Example: with no Version service the
            // stored value is -1, and a node whose subtype text is "ASi.ASi.Interface.Slave"
            // contains ".ASi.", so this returns false.
            if (m_iProjectCompatibilityVersion < 12 && !CheckIfComponentIsSupportedInThisVersion(node, compileOutputLog))
            {
                return false;
            }

            // Nodes ruled out by IsImplemented are skipped but count as success, so they never end
            // the walk, and the callers still visit their children.
            if (!IsImplemented(node, subtype))
            {
                return true;
            }


            // One CP ASi slave subtype produces nothing and is treated as success.
            if (DnnModule.EqualWithInvariantCulture("S7300.CP.ASi.Slave", subtype))
            {
                return true;
            }

            // Handles nodes whose subtype flags mark an ASi system component; a subtype matching
            // none of the cases listed inside falls through to the general classification below.
            if (node.Subtype != null && node.Subtype.ASi && node.Subtype.SystemASi)
            {

                bool skipped = false;

                // Bus and slave station nodes add nothing to the lists; they are only handed to
                // the factory's export step with their own adapter type.
                if (DnnModule.EqualWithInvariantCulture("ASi.Device", subtype))
                {
                    m_ModuleFactory.ExportNodeIfNeeded(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.ASI_BUS, node);
                    skipped = true;
                }
                else if (DnnModule.EqualWithInvariantCulture("ASi.Slave", subtype))
                {
                    m_ModuleFactory.ExportNodeIfNeeded(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.ASI_STATION, node);
                    skipped = true;
                }
                else if (DnnModule.EqualWithInvariantCulture("ASi.MultiSlave.DoubleSlave", subtype) ||
                         DnnModule.EqualWithInvariantCulture("ASi.Address.Transparent", subtype))
                {
                    // Double slave and transparent address nodes are skipped outright.
                    skipped = true;
                }
                else if (DnnModule.EqualWithInvariantCulture("ASi.Address.Digital", subtype))
                {
                    // A digital address node becomes one ASi slave module built from the node
                    // itself and ends handling at once.
                    IModule pureModuleAsi = m_ModuleFactory.GetNewModuleASiSlave(
                            Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.MODULE, node);
                    modules.Add(pureModuleAsi);
                    return true;
                }

                if (skipped)
                {
                    return true;
                }

                if (!node.Subtype.Slave)
                {
                    if (DnnModule.EqualWithInvariantCulture("ASi.ASi.Interface.Slave", subtype) ||
                        DnnModule.EqualWithInvariantCulture("ASi.ASi.Interface.Representant", subtype))
                    {

                        // For a non-slave interface node the child count decides: with no children
                        // one module is built from the node by the parent-parent variant; with
                        // exactly two children one module is built per child, the second only when
                        // the first is non-null; with one child or more than two nothing is added.
                        // Every one of these cases returns true.
                        if (node.Children == null || node.Children.Count == 0)
                        {
                            IModule pureModuleAsi = m_ModuleFactory.GetNewModuleASiSlaveParentParent(
                                    Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.MODULE, node);
                            modules.Add(pureModuleAsi);
                        }
                        else if (node.Children != null && node.Children.Count == 2)
                        {
                            INodeBaseInfo child = node.Children[0];
                            if (child != null)
                            {
                                IModule pureModuleAsi = m_ModuleFactory.GetNewModuleASiSlave(
                                        Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.MODULE, child);
                                modules.Add(pureModuleAsi);
                                child = node.Children[1];
                                if (child != null)
                                {
                                    pureModuleAsi = m_ModuleFactory.GetNewModuleASiSlave(
                                            Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.MODULE, child);
                                    modules.Add(pureModuleAsi);
                                }
                            }
                        }
                        return true;
                    }

                }
            }

            // Device items of the module kind become modules inside an existing container,
            // normally the parent's associated component. When the parent has no container
            // component, rseContainer stays null, no module is made and the node still returns
            // true.
            if (null != type && type.DnnModule)
            {
                IModuleContainer rseContainer = null;

                INodeBaseInfo parentNode = node.Parent;
                if (null != parentNode)
                {
                    rseContainer = parentNode.AssociatedComponent as IModuleContainer;
                }
                else if (type.Cpu)
                {
                    // A parentless CPU on one of two central rack kinds gets a synthetic parent
                    // built from the node itself; both are marked with the general peripheral
                    // kind, and a rack container for the synthetic parent is created and recorded,
                    // so the CPU module below has a container. Any other parentless CPU gets no
                    // container and adds nothing.
                    if (HWCheck.CentralRackIsWinLCCPU(node) || HWCheck.CentralRackIsHMIMPx77(node))
                    {
                        node.Peripherie = Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_PERIPHERIE;
                        NodeBaseInfo m4020CPUNodeBaseInfo = new NodeBaseInfo(node);
                        // The synthetic parent is attached before the container is requested, so
                        // every later read of node.Parent in this call already sees the new
                        // object.
                        node.Parent = m4020CPUNodeBaseInfo;
                        m4020CPUNodeBaseInfo.Peripherie = Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_PERIPHERIE;
                        rseContainer = m_ModuleFactory.GetNewModuleContainer(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.ET200, m4020CPUNodeBaseInfo);
                        containers.Add(rseContainer);
                    }
                }
                // If execution continues past the assertion with no container, the null test below
                // skips module creation entirely.
                RseHelper.Assert(null != rseContainer, "Parent of module is not a Container.");
                if (null != rseContainer)
                {
                    IModule rseModule = null;

                    // ---------------- First create headmodules and add them to the parent container

                    if (type.Headmodule)
                    {
                        // Head modules are chosen first, by peripheral kind: the I/O kind and the
                        // SM kind each have an ordered list of cases where the first match wins,
                        // and any other kind throws RseException.
                        if (node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_DI_DO)
                        {
                            // The layout of the following else and if still forms one else-if
                            // chain; the tests run in order through the parent's slave type, a
                            // coupler check by HWCheck, a slot-4 subtype family, two starter base
                            // units built without head-module handling, and finally the
                            // interface-module default.
                            if (HWCheck.GetSlaveType(node.Parent) == RseSlaveType.RSE_SLAVE_ET200)
                                rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.FM458CPU, node, rseContainer);
                            else
                                if (DnnModule.EqualWithInvariantCulture("GSD.IM.PB", subtype) && HWCheck.DPV0HeadModuleIsDPDPKoppler(node))
                                rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.DPDP_COUPLER, node, rseContainer);
                            else if (node.Slot == 4 && HWCheck.IsM200DModule(subtype))
                                rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.INTERFACE_MODULE400, node, rseContainer);

                            // DSStarter.BaseUnit.HF
                            else if (HWCheck.IsDSStarterEndWith(subtype, ".BaseUnit.HF"))
                                rseModule = m_ModuleFactory.GetNewModuleNoHeadmodule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.DSStarter3RW5x, node, rseContainer);

                            // 3RW5
                            else if (DnnModule.EqualWithInvariantCulture("DSStarter3RW5.BaseUnit.Basic", subtype))
                                rseModule = m_ModuleFactory.GetNewModuleNoHeadmodule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.DSStarter3RW5x, node, rseContainer);

                            else
                                rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.PROFIBUS_INTERFACE_MODULE, node, rseContainer);
                        }
                        else if (node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_SM)
                        {
                            // For the SM kind, a link subtype gets the same interface adapter as
                            // the I/O default above, two subtype families are built without
                            // head-module handling, and everything else becomes a network
                            // interface module.
                            if (null != node.Subtype && node.Subtype.IePbLink)
                            {
                                rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.PROFIBUS_INTERFACE_MODULE, node, rseContainer);
                            }
                            else if (HWCheck.IsM200D(node.Slot, subtype) || DnnModule.EqualWithInvariantCulture("SafetyRelay.BasicUnit.3SK2", subtype))
                            {
                                rseModule = m_ModuleFactory.GetNewModuleNoHeadmodule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.ET200S_INTERFACE_MODULE, node, rseContainer);
                            }
                            else
                            {
                                rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.PROFINET_INTERFACE_MODULE, node, rseContainer);
                            }
                        }
                        else
                        {
                            // The message carries the name of the peripheral kind that no
                            // head-module list covers.
                            throw new RseException("Unsupported type of headmodule. " + node.Peripherie.ToString());
                        }
                    }
                    else if (node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_PERIPHERIE && type.IM)
                    {
                        // The remaining module branches are tried strictly in order; for example,
                        // a general-kind node whose type has both the IM and CP flags takes this
                        // IM branch and never reaches the CP tests below.
                        rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.IM153Module, node, rseContainer);
                    }
                    else if (type.PS && node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_PERIPHERIE &&
                             null != node.Parent && node.Parent.Subtype.System400)
                    {
                        // A power supply of the general kind gets its own module only when its
                        // parent has the System400 flag.
                        rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.PS400pStationModule, node, rseContainer);
                    }
                    else if (HWCheck.ASiCPMasterisASiCP(node))
                    {
                        // ASi CP masters go into modules at the end of this branch and also into
                        // asiCPMasterList for the step after the walk. The general kind yields the
                        // CP master adapter whether or not the type is a master; the SM and I/O
                        // kinds yield station-level master adapters, one exact subtype selecting
                        // another variant. Each call gets the subsystem counter by reference, and
                        // a node of any other kind gets no module.
                        if (node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_PERIPHERIE)
                        {
                            if (type.Master)
                            {
                                rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.ASi_CP_Master, node, rseContainer, ref m_MaxSubsystemId);
                                asiCPMasterList.Add(rseModule);
                            }
                            else
                            {
                                rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.ASi_CP_Master, node, rseContainer, ref m_MaxSubsystemId);
                                asiCPMasterList.Add(rseModule);
                            }
                        }
                        else if (node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_SM)
                        {
                            rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.ET200S_ASiMaster, node, rseContainer, ref m_MaxSubsystemId);
                            asiCPMasterList.Add(rseModule);
                        }
                        else if (node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_DI_DO)
                        {
                            if (DnnModule.EqualWithInvariantCulture("ET200SP.CP.ASi.Master", subtype))
                            {
                                rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.ET200SP_ASiMaster, node, rseContainer, ref m_MaxSubsystemId);
                                asiCPMasterList.Add(rseModule);
                            }
                            else
                            {
                                rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.ET200S_ASiMaster, node, rseContainer, ref m_MaxSubsystemId);
                                asiCPMasterList.Add(rseModule);
                            }
                        }
                    }
                    else if (type.Master && null != node.Subtype && node.Subtype.CP
                               && node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_PERIPHERIE
                               && node.Subtype.ToString() == "S7300.CP.PB")
                    {
                        // A master CP of this exact subtype, compared with ==, so ordinal and
                        // case-sensitive, becomes a CP slave module when it has children and a CPU
                        // interface module when it has none.
                        if (node.Children != null && node.Children.Count > 0)
                        {
                            rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.CP_SLAVE, node, rseContainer);
                        }
                        else
                        {
                            rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.CPU_INTERFACE, node, rseContainer);
                        }

                        // When HWCheck recognises this central CP kind, the components behind it
                        // are marked now, before any descendant is visited by the walk.
                        if (HWCheck.CentralCPMasterPBIs300erCP(node))
                        {
                            HWCheck.CentralCPMasterPBSetBehind300erCPForAllComponentsBehind300erCPs(node);
                        }
                    }
                    else if (type.Master && null != node.Subtype && node.Subtype.CP
                            && node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_PERIPHERIE
                            && node.Subtype.ToString() == "S7400.CP.PB")
                    {
                        // The master CP subtype of the other family becomes a CP slave module
                        // regardless of children.
                        rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.CP_SLAVE, node, rseContainer);
                    }
                    else if (null != node.Subtype && node.Subtype.CP
                       && node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_PERIPHERIE
                       && node.Subtype.ToString() == "S7300.CP.IE")
                    {
                        // Both Ethernet CP subtypes map to the same interface adapter, and neither
                        // test requires the master flag.
                        rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.CP_IE_INTERFACE, node, rseContainer);
                    }
                    else if (null != node.Subtype && node.Subtype.CP
                       && node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_PERIPHERIE
                       && node.Subtype.ToString() == "S7400.CP.IE")
                    {
                        rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.CP_IE_INTERFACE, node, rseContainer);
                    }
                    else if (node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_DI_DO)
                    {
                        // For the I/O kind the cases are tried in order: the parent's slave type,
                        // the node's own subtype flags, the container's subtype flag, then several
                        // starter subtypes, and finally the drive-unit default, so any I/O node
                        // that matches nothing becomes a drive unit.
                        if (HWCheck.GetSlaveType(node.Parent) == RseSlaveType.RSE_SLAVE_ET200)
                        {
                            rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.ET200_MODULE, node, rseContainer);
                        }
                        else if (null != node.Subtype && node.Subtype.PM)
                        {
                            rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.PM_I_O, node, rseContainer);
                        }
                        else if (null != node.Subtype && node.Subtype.ET200SP)
                        {
                            rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.ET200SP_MODULE, node, rseContainer);
                        }
                        else if (null != rseContainer.ComponentInfo
                            && rseContainer.ComponentInfo.Subtype != null
                            && rseContainer.ComponentInfo.Subtype.ET200SP)
                        {
                            // Tests the container's component subtype rather than the node's, so a
                            // module whose own subtype lacks the flag still gets this adapter when
                            // its container has it.
                            rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.ET200SP_MODULE, node, rseContainer);
                        }
                        //DSStarter3RW5.DeviceProxy
                        else if (DnnModule.EqualWithInvariantCulture("DSStarter3RW5.DeviceProxy", subtype) && HWCheck.Is3RW5xModule(node))
                        {
                            // The exact device proxy subtype needs HWCheck to confirm the node; an
                            // unconfirmed one still falls into the suffix test below and is built
                            // as a head module.
                            rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.DSStarter3RW5x, node, rseContainer);
                        }
                        else if (HWCheck.IsDSStarterEndWith(subtype, ".DeviceProxy"))
                        {
                            // This and the next three cases all build head modules with the same
                            // adapter, differing only in the subtype they accept.
                            rseModule = m_ModuleFactory.GetNewModuleAsHeadmodule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.HEAD_MODULE, node, rseContainer);
                        }
                        else if (DnnModule.EqualWithInvariantCulture("DSStarter.IM.PB", subtype))
                        {
                            rseModule = m_ModuleFactory.GetNewModuleAsHeadmodule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.HEAD_MODULE, node, rseContainer);
                        }
                        else if (DnnModule.EqualWithInvariantCulture("DSStarter3RW5.BaseUnit.Basic", subtype))
                        {
                            rseModule = m_ModuleFactory.GetNewModuleAsHeadmodule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.HEAD_MODULE, node, rseContainer);
                        }
                        else if (DnnModule.EqualWithInvariantCulture("DSStarter3RW5.IM.PB", subtype) && HWCheck.Is3RW5xModule(node))
                        {
                            rseModule = m_ModuleFactory.GetNewModuleAsHeadmodule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.HEAD_MODULE, node, rseContainer);
                        }
                        else
                        {
                            rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.PN_DRIVE_UNIT, node, rseContainer);
                        }

                    }
                    else if (node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_VIRTUAL_PN_DEVICE)
                    {
                        // The parent's subtype decides whether an iSlave module is a drive or
                        // Dalrilin head or a plain PN device.
                        if (DnnModule.EqualWithInvariantCulture("Internal.ISlave.Module", subtype))
                        {
                            // The parent's subtype text is read only when both parent and subtype
                            // exist; with a null value the else branch chooses PM I/O or a plain
                            // PN I/O device from the node's own flags.
                            string parentSubType_UserReadableName = null;
                            if (node.Parent != null && node.Parent.Subtype != null)
                                parentSubType_UserReadableName = node.Parent.Subtype.ToString();
                            if (parentSubType_UserReadableName != null &&
                                    (HWCheck.DpSlaveOfPseudoISlaveIsDrive(parentSubType_UserReadableName) || HWCheck.DpSlaveOfPseudoISlaveIsDalrilin(parentSubType_UserReadableName)))
                                rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.HEAD_MODULE, node, rseContainer);
                            else
                            {
                                if (node.Subtype != null && node.Subtype.PM)
                                    rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.PM_I_O, node, rseContainer);
                                else
                                    rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.PN_IO_DEVICE, node, rseContainer);
                            }
                        }
                        else if (node.Subtype != null && subtype == "Internal.Virtual.PnModule")
                        {
                            // A plain virtual PN module produces no module, so the final add below
                            // skips it.
                            rseModule = null;
                        }
                        else if (DnnModule.EqualWithInvariantCulture("Internal.ISlave.Module.DriveHead", subtype))
                            rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.HEAD_MODULE, node, rseContainer);
                        else if (DnnModule.EqualWithInvariantCulture("Internal.ISlave.Module.Drive", subtype))
                            rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.DN_DRIVE_UNIT, node, rseContainer);
                        else if (DnnModule.EqualWithInvariantCulture("Internal.Virtual.PnModule.Drive", subtype))
                            rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.PN_DEVICE, node, rseContainer);
                        else if (DnnModule.EqualWithInvariantCulture("PnPn.Virtual.PnModule", subtype) ||
                                 DnnModule.EqualWithInvariantCulture("Internal.Virtual.PnModule.PnPn", subtype))
                        {
                            // no module is exported for the coupler
                        }
                        else
                        {
                            // Any other subtype of the virtual PN device kind throws, leaving the
                            // public conversion method without station.Init running.
                            throw new RseException("Unexpected type of peripherie for module. " + node.Peripherie.ToString());
                        }
                    }
                    // node is Module of Master-System or sub-module (normal submodules of devices and pseudo
                    // submodules of gsd-devices)
                    else if (node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_SM)
                    {
                        // The SM kind is tried in order: PM flag, a slot-based family check, two
                        // slot-1 head module cases, two power supply subtypes sharing one adapter,
                        // and the interface-module default.
                        if (null != node.Subtype && node.Subtype.PM)
                        {
                            rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.PN_SUBMODULE, node, rseContainer);
                        }
                        else if (HWCheck.IsM200DOrDSStarterIM(node.Slot, subtype)) // M200D or DSStarter-IM
                        {
                            rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.PROFINET_INTERFACE_MODULE, node, rseContainer);
                        }

                        // DSStarter-IM
                        else if (node.Slot == 1 && HWCheck.IsDSStarterEndWith(subtype, ".IM.PN.Standard"))
                        {
                            rseModule = m_ModuleFactory.GetNewModuleAsHeadmodule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.PROFINET_INTERFACE_MODULE, node, rseContainer);
                        }

                        else if (node.Slot == 1 && DnnModule.EqualWithInvariantCulture("SafetyRelay.IM.PN", subtype))
                        {
                            rseModule = m_ModuleFactory.GetNewModuleAsHeadmodule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.PROFINET_INTERFACE_MODULE, node, rseContainer);
                        }

                        // SITOP PSU8600 Headmodule
                        else if (DnnModule.EqualWithInvariantCulture("SITOP_PSU8600.UPS8600", subtype) ||
                                 DnnModule.EqualWithInvariantCulture("SITOP_PSU8600.ExtensionModule", subtype))
                        {
                            rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.SITOP_PSU8600_UPS8600, node, rseContainer);
                        }
                        else
                        {
                            rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.ET200S_INTERFACE_MODULE, node, rseContainer);
                        }
                    }
                    else if (node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_PERIPHERIE)
                    {

                        if (null != subtype)
                        {
                            // subtype is never null here because it starts as an empty string; an
                            // empty subtype passes this test and fails both suffix checks.
                            if (DnnModule.EndsWithInvariantCulture(subtype, ".PM.PM-E") ||
                                DnnModule.EndsWithInvariantCulture(subtype, ".IOLink"))
                            {
                                rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.PN_IOLINK, node, rseContainer);
                            }
                            else
                            {
                                // An SM-flagged node gets the IO-Link adapter only when its
                                // container reports diagnostic support; otherwise the node becomes
                                // a CPU interface module, and both remaining branches choose that
                                // adapter.
                                if (null != node.Subtype && node.Subtype.SM && rseContainer.SupportsDiagnostic())
                                {
                                    rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.PN_IOLINK, node, rseContainer);
                                }
                                else if (HWCheck.CentralRackIsWinLCCPU(node))
                                {
                                    rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.CPU_INTERFACE, node, rseContainer);
                                }
                                else
                                {
                                    rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.CPU_INTERFACE, node, rseContainer);
                                }
                            }
                        }
                    }
                    else
                    {
                        // A module node whose peripheral kind none of the branches lists throws,
                        // with the kind's name in the message.
                        throw new RseException("Unexpected type of peripherie for module. " + node.Peripherie.ToString());
                    }
                    // Branches that leave rseModule null, or a factory returning null, add
                    // nothing; the node still counts as success.
                    if (null != rseModule)
                    {
                        modules.Add(rseModule);
                    }

                }
            }
            else
            {
                // ---------------- Create container that is not a headmodule

                if (null != type)
                {
                    // Submodules and sub-submodules are placed in the container from
                    // node.GetContainer(), and a missing container throws. This branch always ends
                    // in return true or an exception, so such nodes never reach the rack, device
                    // or master system branches below.
                    if (type.Submodule || type.SubSubmodule)
                    {
                        IModuleContainer rseContainer = node.GetContainer();
                        if (rseContainer != null)
                        {

                            IModule rseModule = null;

                            // A DP ASi link master is the one submodule placed in the parent's own
                            // container instead; if the parent has no container component, no
                            // module is made. It is recorded with the other ASi masters and gets
                            // the subsystem counter by reference.
                            if (HWCheck.ASiCPMasterisDPASiLinkMaster(node))
                            {
                                rseContainer = null;
                                INodeBaseInfo parentNode = node.Parent;
                                if (null != parentNode)
                                {
                                    rseContainer = parentNode.AssociatedComponent as IModuleContainer;
                                }
                                if (null != rseContainer)
                                {
                                    rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.DP_ASILINK_MASTER, node, rseContainer, ref m_MaxSubsystemId);
                                    asiCPMasterList.Add(rseModule);
                                }
                            }
                            else if (null != node.Subtype && node.Subtype.CP
                                && node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_PERIPHERIE
                                && DnnModule.EqualWithInvariantCulture("S7300.CP.Interface", subtype))
                            {
                                // Two exact CP interface subtypes of the general kind share one
                                // adapter; they are tested before the master flag, so a master of
                                // these subtypes lands here.
                                rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.CP_INTERFACE, node, rseContainer);
                            }
                            else if (null != node.Subtype && node.Subtype.CP
                                && node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_PERIPHERIE
                                && DnnModule.EqualWithInvariantCulture("S7400.CP.Interface", subtype))
                            {
                                rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.CP_INTERFACE, node, rseContainer);
                            }
                            else if (type.Master)
                            {
                                // Master submodules: DP masters, with a link subtype getting its
                                // own adapter, then PN IO controllers, then a choice by peripheral
                                // kind, where a kind outside the three listed throws.
                                if (HWCheck.IsDPMaster(node))
                                {
                                    if (null != node.Subtype && node.Subtype.IePbLink)
                                    {
                                        rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.IEPB_LINK, node, rseContainer);
                                    }
                                    else
                                    {
                                        rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.DP_MASTER, node, rseContainer);
                                    }
                                }
                                else if (HWCheck.IsPnioController(node))
                                {
                                    // A PN controller becomes a CP interface module, then gets the
                                    // IO system support flag when its subtype suffix and type bit
                                    // allow it.
                                    rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.CP_INTERFACE, node, rseContainer);
                                    CheckForCPUInterfaceSupportsIOSystem(subtype, type, rseModule);

                                    // In case that an idevice is a user of a IOSystem, it has to be moved below to IOSystem
                                    HWCheck.MoveIDeviceUser2MasterSystemIfNeeded(node);
                                }
                                else if (node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_DI_DO)
                                {
                                    if (null != node.Subtype && node.Subtype.IePbLink)
                                    {
                                        rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.IEPB_LINK, node, rseContainer);
                                    }
                                    else
                                    {
                                        rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.PN_DRIVE_UNIT, node, rseContainer);
                                    }
                                }
                                else if (node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_SM)
                                {
                                    if (null != node.Subtype && node.Subtype.IePbLink)
                                    {
                                        rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.ET200S_INTERFACE_MODULE, node, rseContainer);
                                    }
                                    else
                                    {
                                        rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.ET200S_INTERFACE_MODULE, node, rseContainer);
                                    }
                                }
                                else if (node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_PERIPHERIE)
                                {
                                    // A general-kind master submodule becomes a DP submodule when
                                    // HWCheck says so, otherwise a CPU interface module.
                                    if (HWCheck.IsDpSubModule(node))
                                    {
                                        rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.DP_SUB_MODULE, node, rseContainer);
                                    }
                                    else
                                    {
                                        rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.CPU_INTERFACE, node, rseContainer);
                                    }
                                }
                                else
                                {
                                    throw new RseException("Unexpected type of peripherie for module. " + node.Peripherie.ToString());
                                }
                            }
                            else if (type.Port && node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_PERIPHERIE)
                            {
                                // Ports count here only with the general kind; SM-kind ports are
                                // handled further down.
                                rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.PORT, node, rseContainer);
                            }

                            // Check for "SubmoduleILSI"
                            else if (node.SubSlot == 1 && DnnModule.EqualWithInvariantCulture("SITOP_PSU8600.UPS8600.IOData.Submodule", subtype))
                            {
                                // Power supply submodules are told apart by sub-slot: sub-slot 1
                                // with the IO data subtype and sub-slot 2 with the IM subtype,
                                // both mapping to the same adapter.
                                rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.SITOP_PSU8600_ILSI_SUBMODULE, node, rseContainer);
                            }

                            // Check for Submodule IM for exported SITOP PSU8600
                            else if (node.SubSlot == 2 && DnnModule.EqualWithInvariantCulture("SITOP_PSU8600.IM.Submodule", subtype))
                            {
                                rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.SITOP_PSU8600_ILSI_SUBMODULE, node, rseContainer);
                            }
                            else if (type.Submodule && node.GeoAddress.RackId == 0 && node.GeoAddress.SlotId == 2 && node.GeoAddress.SubSlotId == 0 && node.GeoAddress.StationType == Siemens.Welrator.Rse.Interfaces.Logic.Hardware.RSEStationType.DP_STATION)
                            {
                                // A submodule at rack 0, slot 2, sub-slot 0 of a DP station
                                // produces no module.
                                rseModule = null;
                            }

                            // IM (imsm/imrecv)
                            else if (null != node.Subtype && type.Submodule && type.IM
                                     && (node.Subtype.IMSend || node.Subtype.IMReceive))
                            {
                                // IM send and receive submodules also produce no module.
                                rseModule = null;
                            }
                            else if (node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_DI_DO)
                            {
                                // Any other I/O-kind submodule becomes a drive unit module.
                                rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.PN_DRIVE_UNIT, node, rseContainer);
                            }
                            else if (node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_SM)
                            {
                                if (type.Port || type.InterfaceSubmodule)
                                {
                                    // Ports and interface submodules of the SM kind become PN
                                    // submodules, except inside a container of the IEPBLink class,
                                    // where nothing is added.
                                    if (!(rseContainer is Siemens.Welrator.RSE.Logic.Adapter.decentral.IEPBLink))
                                    {
                                        rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.PN_SUBMODULE, node, rseContainer);
                                    }
                                }
                                else if (null != node.Subtype && node.Subtype.IM && node.Subtype.Submodule && node.Subtype.ToString() == "CALRATIA.IM.Submodule")
                                {
                                    // Two IM submodule cases use the factory's virtual-address
                                    // variant; an IM submodule with the System300 flag produces
                                    // none, and the generic PN device item gets the plain
                                    // interface adapter.
                                    rseModule = m_ModuleFactory.GetNewModuleAndSetToVirtualAdressBG(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.ET200S_INTERFACE_MODULE, node, rseContainer);
                                }
                                else if (null != node.Subtype && node.Subtype.ET200S && node.Subtype.IM && node.Subtype.Submodule)
                                {
                                    rseModule = m_ModuleFactory.GetNewModuleAndSetToVirtualAdressBG(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.ET200S_INTERFACE_MODULE, node, rseContainer);
                                }
                                else if (null != node.Subtype && node.Subtype.System300 && node.Subtype.IM && node.Subtype.Submodule)
                                {
                                    rseModule = null;
                                }
                                else if (DnnModule.EqualWithInvariantCulture("GSD.DeviceItem.PN", subtype))
                                {
                                    rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.ET200S_INTERFACE_MODULE, node, rseContainer);
                                }
                                else
                                {
                                    // A node accepted by HWCheck.IsAddrUebergabeBG adds no module:
                                    // its DnnId, cast to int, becomes the container component's
                                    // SubstAddress when both NodeBase and ComponentInfo exist, and
                                    // the method returns at once.
                                    if (HWCheck.IsAddrUebergabeBG(node))
                                    {
                                        if (null != node.NodeBase && null != rseContainer.ComponentInfo)
                                        {
                                            rseContainer.ComponentInfo.SubstAddress = (int)node.NodeBase.DnnId;
                                        }
                                        return true;
                                    }
                                    // A starter interface head subtype is also skipped; any other
                                    // SM-kind submodule becomes an interface module.
                                    if (HWCheck.IsDSStarterEndWith(subtype, ".Interface.PN.Head"))
                                    {
                                        return true;
                                    }
                                    rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.ET200S_INTERFACE_MODULE, node, rseContainer);
                                }
                            }
                            else if (node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_PERIPHERIE)
                            {
                                // Other general-kind submodules become CPU interface modules,
                                // again flagged for IO system support when suffix and type bit
                                // allow it.
                                rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.CPU_INTERFACE, node, rseContainer);
                                CheckForCPUInterfaceSupportsIOSystem(subtype, type, rseModule);
                            }
                            else if (node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_VIRTUAL_PN_DEVICE)
                            {
                                // Only the three virtual PN submodule subtypes are accepted, all
                                // as PN IO modules; any other subtype throws.
                                if (DnnModule.EqualWithInvariantCulture("Internal.Virtual.PnSubmodule", subtype))
                                    rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.PN_IO_MODULE, node, rseContainer);
                                else if (DnnModule.EqualWithInvariantCulture("Internal.Virtual.PnSubmodule.DriveMAP", subtype) ||
                                         DnnModule.EqualWithInvariantCulture("Internal.Virtual.PnSubmodule.Drive", subtype))
                                    rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.PN_IO_MODULE, node, rseContainer);
                                else
                                {
                                    throw new RseException("Unexpected type of peripherie for module. " + node.Peripherie.ToString());
                                }
                            }
                            else
                            {
                                throw new RseException("Unexpected type of peripherie for module. " + node.Peripherie.ToString());
                            }
                            if (null != rseModule)
                            {
                                modules.Add(rseModule);
                            }
                            return true;

                        }
                        else
                        {
                            // Thrown when a submodule's GetContainer() finds no container; the
                            // exception leaves the conversion before station.Init runs.
                            throw new RseException("Error: Component has no Container.. ");
                        }
                    }
                }

                // create the container
                if (null != type && type.Rack)
                {
                    // A rack becomes a top-level container and is recorded; the bare else that
                    // follows joins the next if to this test, so a rack never reaches the branches
                    // below.
                    IModuleContainer rseContainer = m_ModuleFactory.GetNewModuleContainer(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.ET200, node);
                    containers.Add(rseContainer);
                }

                else

                if (null != node.Subtype && node.Subtype.PnPnCoupler)
                {
                    IModuleContainer rseContainer;
                    // For a PN-PN coupler the hierarchy level decides: level 1 gives a controller
                    // bus container, level 2 a head module in the node's container, and level 3 an
                    // interface module there unless the node is marked Behind300erCP. Any other
                    // level, or a missing container, adds nothing.
                    switch (node.HierarchyLevel)
                    {
                        case Siemens.Welrator.Rse.Interfaces.StlStructures.HierarchyLevel.RSE_HIERARCHY_LEVEL_1:
                            rseContainer = m_ModuleFactory.GetNewModuleContainer(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.BUS_SYSTEM_PN_IO_CTRL, node);
                            if (null == rseContainer)
                            {
                                break;
                            }
                            containers.Add(rseContainer);
                            break;
                        case Siemens.Welrator.Rse.Interfaces.StlStructures.HierarchyLevel.RSE_HIERARCHY_LEVEL_2:
                            rseContainer = node.GetContainer();
                            if (null == rseContainer)
                            {
                                break;
                            }
                            IModule rseHeadModule = m_ModuleFactory.GetNewModuleAsHeadmodule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.PN_DEVICE, node, rseContainer);
                            modules.Add(rseHeadModule);
                            break;
                        case Siemens.Welrator.Rse.Interfaces.StlStructures.HierarchyLevel.RSE_HIERARCHY_LEVEL_3:
                            if (node.Behind300erCP)
                            {
                                break;
                            }
                            rseContainer = node.GetContainer();
                            if (null == rseContainer)
                            {
                                break;
                            }
                            IModule rseSubmodule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.ET200S_INTERFACE_MODULE, node, rseContainer);
                            modules.Add(rseSubmodule);
                            break;
                    }
                }

                else if (null != type && type.VirtualSlave && DnnModule.EqualWithInvariantCulture("Internal.Virtual.PnDevice.CPU", subtype))
                {
                    IModuleContainer rseContainer;
                    // A virtual CPU device at level 1 becomes a controller bus container; deeper,
                    // it becomes a module in its container, a PN device when HWCheck recognises a
                    // coupler head and an interface module otherwise.
                    if (node.HierarchyLevel == Siemens.Welrator.Rse.Interfaces.StlStructures.HierarchyLevel.RSE_HIERARCHY_LEVEL_1)
                    {
                        rseContainer = m_ModuleFactory.GetNewModuleContainer(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.BUS_SYSTEM_PN_IO_CTRL, node);
                        containers.Add(rseContainer);
                    }
                    else
                    {
                        rseContainer = node.GetContainer();
                        RseHelper.Assert(null != rseContainer, "Parent of module is not a Container.");
                        if (null != rseContainer)
                        {
                            IModule rseModule;
                            if (HWCheck.IsPNPNCouplerHead(node))
                            {
                                rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.PN_DEVICE, node, rseContainer);
                            }
                            else
                            {
                                rseModule = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.ET200S_INTERFACE_MODULE, node, rseContainer);
                            }
                            modules.Add(rseModule);
                        }
                    }
                }

                else if ((null == type || string.IsNullOrEmpty(type.ToString())) &&
          (node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_DI_DO ||
           node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_VIRTUAL_PN_DEVICE) &&
          node.HierarchyLevel == Siemens.Welrator.Rse.Interfaces.StlStructures.HierarchyLevel.RSE_HIERARCHY_LEVEL_1 ||
          null != type && (node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_VIRTUAL_PN_DEVICE ||
           node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_SM) &&
          node.HierarchyLevel == Siemens.Welrator.Rse.Interfaces.StlStructures.HierarchyLevel.RSE_HIERARCHY_LEVEL_1)
                { //dp slave?
                    // && binds tighter than ||, so this branch takes, at level 1, a node with no
                    // or empty type name and the I/O or virtual PN kind, or a non-null type with
                    // the virtual PN or SM kind. Worked case: type null, SM kind, level 1 fails
                    // both halves and moves on to the next device branch, the only case of that
                    // branch's condition not already taken here.
                    IModuleContainer rseContainer;

                    // The HWCheck slave type is tried first; only when it is none of the four
                    // listed kinds do subtype strings decide, ending in a generic iSlave device
                    // container.
                    RseSlaveType slaveType = HWCheck.GetSlaveType(node);
                    if (slaveType == RseSlaveType.RSE_SLAVE_ET200)
                    {
                        rseContainer = m_ModuleFactory.GetNewModuleContainer(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.DP_DEVICE_ET200, node);
                    }
                    else if (slaveType == RseSlaveType.RSE_SLAVE_DRIVE_UNIT)
                    {
                        rseContainer = m_ModuleFactory.GetNewModuleContainer(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.DP_DEVICE_DRIVE_UNIT, node);
                    }
                    else if (slaveType == RseSlaveType.RSE_SLAVE_NORMAL)
                    {
                        rseContainer = m_ModuleFactory.GetNewModuleContainer(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.DP_DEVICE_NORMAL, node);
                    }
                    else if (slaveType == RseSlaveType.RSE_SLAVE_CP)
                    {
                        rseContainer = m_ModuleFactory.GetNewModuleContainer(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.DP_DEVICE_CP, node);
                    }
                    else if (DnnModule.EqualWithInvariantCulture("Internal.Virtual.PnDevice.CpIDevice", subtype))
                    {
                        rseContainer = m_ModuleFactory.GetNewModuleContainer(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.BUS_SYSTEM_PN_IO_CTRL, node);
                    }
                    else if (DnnModule.EqualWithInvariantCulture("Internal.Virtual.PnDevice.Drive", subtype))
                    {
                        rseContainer = m_ModuleFactory.GetNewModuleContainer(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.DNN_DEVICE_DRIVE_UNIT, node);
                    }

                    // 3RW5x device
                    else if (HWCheck.IsDSStarterEndWith(subtype, ".Device") && HWCheck.Is3RW5xDevice(node))
                    {
                        rseContainer = m_ModuleFactory.GetNewModuleContainer(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.DSStarter3RW5x_DEVICE, node);
                    }

                    //DSStarter
                    else if (HWCheck.IsDSStarterEndWith(subtype, ".Device"))
                    {
                        rseContainer = m_ModuleFactory.GetNewModuleContainer(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.DSStarter, node);
                    }
                    else if (DnnModule.EqualWithInvariantCulture("Internal.Virtual.PnDevice.CPU", subtype) ||
                             DnnModule.EqualWithInvariantCulture("Internal.Virtual.PnDevice.CP", subtype))
                    {
                        // A virtual CPU or CP device inside an IDevice always gets a controller
                        // bus container; when HWCheck finds no master system, an IO system node is
                        // also created and inserted into the tree, and a matching master system is
                        // recorded.
                        if (HWCheck.IsInsideIDevice(node))
                        {
                            if (HWCheck.IsMasterSystemVorhanden(node))
                            {
                                rseContainer = m_ModuleFactory.GetNewModuleContainer(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.BUS_SYSTEM_PN_IO_CTRL, node);
                            }
                            else
                            {
                                // if there is no masterSystem, we need to create one
                                rseContainer = m_ModuleFactory.GetNewModuleContainer(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.BUS_SYSTEM_PN_IO_CTRL, node);

                                // Create and add an IO system
                                INodeBaseInfo pnNode = HWCheck.CreateMasterSystemNode(node);
                                // When HWCheck creates no node, only the container is produced and
                                // no master system is added.
                                if (null != pnNode)
                                {
                                    IMasterSystem rseIOSystem = m_ModuleFactory.GetNewMasterSystem(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.IOSYSTEM, node);

                                    // The master system id and the SM kind are set before the node
                                    // is inserted; the id is a fixed value here, not one taken
                                    // from the node.
                                    rseIOSystem.SetMasterSystemID(116);
                                    pnNode.Peripherie = Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_SM;
                                    HWCheck.InsertMasterSystemNode(node, pnNode);
                                    masterSystems.Add(rseIOSystem);
                                }
                            }
                        }
                        else
                        {
                            // Outside an IDevice the same container kind is created with no master
                            // system check.
                            rseContainer = m_ModuleFactory.GetNewModuleContainer(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.BUS_SYSTEM_PN_IO_CTRL, node);
                        }
                    }
                    else if (HWCheck.DpSlaveOfPseudoISlaveIsDrive(subtype) || HWCheck.DpSlaveOfPseudoISlaveIsDalrilin(subtype))
                    {
                        rseContainer = m_ModuleFactory.GetNewModuleContainer(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.ISLAVE_DEVICE_DRIVE_UNIT, node);
                    }
                    else
                    {
                        rseContainer = m_ModuleFactory.GetNewModuleContainer(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.ISLAVE_DEVICE, node);
                    }
                    // A null container from the factory is not recorded.
                    if (null != rseContainer)
                    {
                        containers.Add(rseContainer);
                    }

                }

                else if ((null == type || string.IsNullOrEmpty(type.ToString())) &&
            (node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_SM ||
             node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_VIRTUAL_PN_DEVICE) &&
            node.HierarchyLevel == Siemens.Welrator.Rse.Interfaces.StlStructures.HierarchyLevel.RSE_HIERARCHY_LEVEL_1 ||
            null != type && node.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_VIRTUAL_PN_DEVICE &&
            node.HierarchyLevel == Siemens.Welrator.Rse.Interfaces.StlStructures.HierarchyLevel.RSE_HIERARCHY_LEVEL_1)
                {
                    // Device containers for the level-1 case left over from the branch above: link
                    // subtypes first, then exact device subtypes and the starter suffix, with a
                    // generic device container as default; some different subtypes share an
                    // adapter.
                    IModuleContainer rseContainer = null;
                    if (null != node.Subtype && node.Subtype.LINK && DnnModule.EqualWithInvariantCulture("Link.IeAsi.Device", subtype))
                    {
                        rseContainer = m_ModuleFactory.GetNewModuleContainer(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.IEASILINK_LINK_DEVICE, node);
                    }
                    else if (null != node.Subtype && node.Subtype.LINK && node.Subtype.IePbLink)
                    {
                        rseContainer = m_ModuleFactory.GetNewModuleContainer(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.IEPB_LINK_CONTAINER, node);
                    }
                    else if (null != node.Subtype && (DnnModule.EqualWithInvariantCulture("M200D.Device", node.Subtype.ToString())))
                    {
                        rseContainer = m_ModuleFactory.GetNewModuleContainer(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.DP_DEVICE_M200D, node);
                    }
                    else if (null != node.Subtype && (DnnModule.EqualWithInvariantCulture("GSD.Device.PN", node.Subtype.ToString())))
                    {
                        rseContainer = m_ModuleFactory.GetNewModuleContainer(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.DN_DEVICE_GSD, node);
                    }
                    //DSStarter Device
                    else if (HWCheck.IsDSStarterEndWith(subtype, ".Device"))
                    {
                        rseContainer = m_ModuleFactory.GetNewModuleContainer(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.DP_DEVICE_M200D, node);
                    }
                    else if (null != node.Subtype && (DnnModule.EqualWithInvariantCulture("ET200SP.Device", node.Subtype.ToString())))
                    {
                        rseContainer = m_ModuleFactory.GetNewModuleContainer(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.DP_DEVICE_ET200S_TYPE, node);
                    }
                    else if (null != node.Subtype && (DnnModule.EqualWithInvariantCulture("SafetyRelay.Device", node.Subtype.ToString())))
                    {
                        rseContainer = m_ModuleFactory.GetNewModuleContainer(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.DP_DEVICE_ET200S_TYPE, node);
                    }
                    else
                    {
                        rseContainer = m_ModuleFactory.GetNewModuleContainer(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.DEVICE, node);
                    }
                    if (null != rseContainer)
                    {
                        containers.Add(rseContainer);
                    }
                }

                // Create the master system container of type IOController.
                else if (null != type && type.IOControllerDevice && DnnModule.EqualWithInvariantCulture("Internal.IOController", subtype))
                {
                    // An IO controller item with the internal controller subtype yields a master
                    // system rather than a container, added only when non-null.
                    IMasterSystem iomasterSys = m_ModuleFactory.GetNewMasterSystem(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.IO_CONTROLLER_MASTERSYSTEM, node);
                    if (null != iomasterSys)
                        masterSystems.Add(iomasterSys);
                }
                else if (null == type || string.IsNullOrEmpty(type.ToString()))
                {
                    // Nodes with no type name: bus system subtypes become master systems, while
                    // subtype-less nodes may still be ASi station modules or iSlave drive
                    // children.
                    if (node.Subtype != null)
                    {
                        if (node.Subtype.ToString() == "BusSystem.Mastersystem")
                        {
                            IMasterSystem rseMasterSys;
                            // The master system adapter depends on the parent: a general-kind
                            // parent that HWCheck calls a DP master, any other general-kind
                            // parent, or a link parent; any other parent throws.
                            if (node.Parent.Peripherie == Siemens.Welrator.Rse.Interfaces.StlStructures.Peripherie.PERIPHERIE_PERIPHERIE)
                            {
                                if (HWCheck.IsDPMaster(node.Parent))
                                {
                                    rseMasterSys = m_ModuleFactory.GetNewMasterSystem(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.PROFIBUSDP_MASTERSYSTEM, node);
                                }
                                else
                                {
                                    rseMasterSys = m_ModuleFactory.GetNewMasterSystem(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.PROFIBUS_MASTERSYSTEM, node);
                                }
                            }
                            else if (null != node.Parent.Subtype && node.Parent.Subtype.IePbLink)
                            {
                                rseMasterSys = m_ModuleFactory.GetNewMasterSystem(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.COMM_IE_PN_DPMASTER, node);
                            }
                            else
                            {
                                throw new RseException("Unsupported parent of master system. " + node.Parent.Peripherie.ToString());
                            }
                            if (null != rseMasterSys)
                            {
                                masterSystems.Add(rseMasterSys);
                            }
                        }
                        else if (node.Subtype.ToString() == "BusSystem.IOSystem")
                        {
                            // An IO system is recorded and, when its parent is the central CP kind
                            // HWCheck recognises, marking of components behind it starts from this
                            // node before its descendants are visited.
                            IMasterSystem rseMasterSys = m_ModuleFactory.GetNewMasterSystem(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.IOSYSTEM, node);
                            masterSystems.Add(rseMasterSys);

                            if (node.Parent != null && HWCheck.CentralCPMasterPBIs300erCP(node.Parent))
                            {
                                HWCheck.CentralCPMasterPBSetBehind300erCPForAllComponentsBehind300erCPs(node);
                            }
                        }
                        else if (!node.Subtype.System300 && node.Subtype.ToString() == "BusSystem.ASi")
                        {
                            // An ASi bus system without the System300 flag is only exported and
                            // adds nothing to the lists.
                            m_ModuleFactory.ExportNodeIfNeeded(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.ASI_BUS_SYSTEM, node);
                        }
                    }
                    else
                    {
                        // ParentSubtype stays null when there is no parent or the parent has no
                        // subtype, which rules out the iSlave drive case below.
                        string ParentSubtype = null;
                        if (node.Parent != null && node.Parent.Subtype != null)
                        {
                            ParentSubtype = node.Parent.Subtype.ToString();
                        }

                        // ASi bus, station and station head nodes are passed over; a station
                        // module follows the same child-count rule as the interface nodes above,
                        // except that a null module from the parent-parent variant is not added.
                        if (!HWCheck.ASiCPMasterisASiBus(node) && !HWCheck.ASiCPMasterisASiStation(node) && !HWCheck.ASiCPMasterisASiStationHead(node))
                        {
                            if (HWCheck.ASiCPMasterisASiStationModule(node))
                            {
                                if (node.Children == null || node.Children.Count == 0)
                                {
                                    IModule pureModuleAsi = m_ModuleFactory.GetNewModuleASiSlaveParentParent(
                                            Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.MODULE, node);
                                    if (pureModuleAsi != null)
                                    {
                                        modules.Add(pureModuleAsi);
                                    }
                                }
                                else if (node.Children != null && node.Children.Count == 2)
                                {
                                    INodeBaseInfo child = node.Children[0];
                                    if (child != null)
                                    {
                                        IModule pureModuleAsi = m_ModuleFactory.GetNewModuleASiSlave(
                                                Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.MODULE, child);
                                        modules.Add(pureModuleAsi);
                                        child = node.Children[1];
                                        if (child != null)
                                        {
                                            pureModuleAsi = m_ModuleFactory.GetNewModuleASiSlave(
                                                    Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.MODULE, child);
                                            modules.Add(pureModuleAsi);
                                        }
                                    }
                                }
                            }

                            else if (ParentSubtype != null &&
                                (DnnModule.EqualWithInvariantCulture("Internal.ISlave.Slave.Drive", ParentSubtype) ||
                                 DnnModule.EqualWithInvariantCulture("Internal.ISlave.Slave.Dalrilin", ParentSubtype)))
                            {
                                IModule pureModuleAsi;
                                // An iSlave drive or Dalrilin child is placed into its parent's
                                // container as a drive unit, when that container exists.
                                IModuleContainer outerModuleContainer = node.Parent.AssociatedComponent as IModuleContainer;
                                if (outerModuleContainer != null)
                                {
                                    pureModuleAsi = m_ModuleFactory.GetNewModule(Siemens.Welrator.RSE.Interfaces.Adapter.AdapterType.DN_DRIVE_UNIT, node, outerModuleContainer);
                                    if (pureModuleAsi != null)
                                    {
                                        modules.Add(pureModuleAsi);
                                    }
                                }
                            }
                        }

                    }
                }
            }
            // Every path that did not return earlier or throw ends here as success, including
            // nodes that matched no branch and added nothing.
            return true;
        }

        /// <summary>
        /// Flags a newly made interface module as supporting an IO system only when all three hold:
        /// the subtype ends with one of the two CPU interface suffixes, the type has bit 9 set, and
        /// a module exists; otherwise the module is left unchanged.
        /// </summary>
        private static void CheckForCPUInterfaceSupportsIOSystem(string sSubType, IRSEDeviceItemType type, IModule module)
        {
            if (DnnModule.EndsWithInvariantCulture(sSubType, ".CPU.Interface.IE") || DnnModule.EndsWithInvariantCulture(sSubType, ".CPU.Interface"))
            {
                if (null != type && type.IsBitSet(9) && null != module)
                {
                    module.SetCPUInterfaceSupportsIOSystem();
                }
            }
        }

        /// <summary>
        /// Decides whether a node is converted at all; HandleNodeTypes treats false as a silent
        /// skip. A null node counts as implemented. Two cases are excluded: a subtype HWCheck
        /// identifies as an IDevice's external virtual PN submodule, and a node whose NodeBase has
        /// no geographic address and whose parent's subtype is the master system bus subtype. A
        /// node without NodeBase passes the second test.
        /// </summary>
        static public bool IsImplemented(INodeBaseInfo node, string sSubType)
        {
            bool result = true;

            if (node != null)
            {
                if (HWCheck.IDeviceExternControllerIsVirtualPnSubmodule(sSubType))
                    result = false;

                // Ignore Interface of IOSystem
                else if (node.NodeBase != null && node.NodeBase.GeoAddress == null && node.Parent != null)
                {
                    ISubtype parentsSubtype = node.Parent.Subtype;
                    if (parentsSubtype != null && DnnModule.EqualWithInvariantCulture(@"BusSystem.Mastersystem", parentsSubtype.ToString()))
                        result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Rejects ASi components and logs why; HandleNodeTypes calls it only when the
        /// compatibility version is below 12. The test is an ordinal, case-sensitive Contains on
        /// ".ASi." with dots on both sides: "ASi.ASi.Interface.Slave" is rejected, while
        /// "ASi.Device" and "ASi.Slave" pass because their first part has no leading dot. A null
        /// node or subtype passes.
        /// </summary>
        private static bool CheckIfComponentIsSupportedInThisVersion(INodeBaseInfo node, IFeedbackLog compileOutputLog)
        {


            bool result;
            string subtype = string.Empty;

            if (node != null && node.Subtype != null && node.Subtype.ToString().Contains(".ASi."))
            {
                subtype = "AS-i";
                result = false;
            }
            else
            {
                result = true;
            }

            if (compileOutputLog != null && !result)
            {
                // The message is logged only when a log is supplied, with "AS-i" as its argument;
                // the rejection itself does not depend on the log.
                compileOutputLog.LogGoto("MsgHWConfigNotSupported", RseSection.RseValidationSection, subtype);
            }

            return result;

        }
    }
}

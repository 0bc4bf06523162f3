/*
 * Provides a no-undo query command whose items read MRP ring data of subnets, together with the
 * helpers that collect rings and build ring and participant records. Callers add rings items per
 * subnet, or participant items per subnet and ring, and each item gets a macro support holding the
 * names needed to replay the call. When a rings item executes, RingCollector goes from the subnet
 * to its interfaces to the topology rings. Each ring becomes an IMrpRing named by a heading and a
 * 1-based index. MrpRingParticipantCreator turns one interface submodule into a participant
 * record, choosing a single-instance or multiple-instance path from the PnMrpMaxInstances
 * attribute.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.DomainManagement.MacroSupport;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement._Interfaces;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.DomainManagement
{
    /// <summary> Command that gets all rings and their participants</summary>
    internal sealed class GetRingsAndParticipantsCommand : BaseCommand, IGetRingsAndParticipantsCommand
    {
        #region construction

        public GetRingsAndParticipantsCommand(ICommonCommandParameter commonCommandPar)
            : base(commonCommandPar)
        {
            // GetRingsAndParticipantsCommandMacroSupport writes the getRingsAndParticipantsCommand
            // declaration and the guarded Execute block around the item lines.
            MacroSupport = new GetRingsAndParticipantsCommandMacroSupport(commonCommandPar.StreamWriter);
        }

        #endregion


        #region IGetRingsAndParticipantsCommand Members
        
        /// <summary>Adds a new <see cref="IGetRingsCommandItem"></see></summary>
        /// <param name="subnet">The new subnet.</param>
        /// <returns>The added <see cref="IGetRingsCommandItem"></see>.Guaranteed not null. </returns>
        /// <exception cref="ArgumentNullException">Thrown when subnet is null.</exception>
        public IGetRingsCommandItem AddGetRingsCommandItem(ICoreObject subnet)
        {
            // The check comes first so that a null subnet fails with ArgumentNullException before
            // the name lookup runs.
            if (subnet == null) throw new System.ArgumentNullException(nameof(subnet));

            // The subnet's name is captured now for the macro line;
            // GetRingsCommandItemMacroSupport throws if that name is null.
            var macroSupport = new GetRingsCommandItemMacroSupport(Basics.Utilities.AttributeUtilities.GetName(subnet));
            IGetRingsCommandItem item = new GetRingsCommandItem(this, subnet, macroSupport);
            // An item's position in Items becomes its macro index across both item kinds. Adding a
            // rings item and then a participants item writes GetRingsCommandItem0 and
            // GetRingParticipantsCommandItem1.
            Items.Add(item);
            return item;
        }

        /// <summary>Adds a new <see cref="IGetRingParticipantsCommandItem"></see></summary>
        /// <param name="subnet">The new subnet.</param>
        /// <param name="currentRing">The current ring.</param>
        /// <returns>The added <see cref="IGetRingParticipantsCommandItem"></see>.Guaranteed not null. </returns>
        /// <exception cref="ArgumentNullException">Thrown when subnet or currentRing is null.</exception>
        public IGetRingParticipantsCommandItem AddGetRingParticipantsCommandItem(ICoreObject subnet, Mrp.IMrpRing currentRing)
        {
            if (subnet == null) throw new System.ArgumentNullException(nameof(subnet));
            if (currentRing == null) throw new System.ArgumentNullException(nameof(currentRing));

            // The subnet name and the ring's Name both go into the macro support, whose
            // constructor throws if either is null.
            var macroSupport = new GetRingParticipantsCommandItemMacroSupport(Basics.Utilities.AttributeUtilities.GetName(subnet),  currentRing.Name);
            IGetRingParticipantsCommandItem item = new GetRingParticipantsCommandItem(this, subnet, currentRing, macroSupport);
            Items.Add(item);
            return item;
        }
        
        #endregion

        #region IBaseCommand Members
        
        public override string CommandId { get { return "Hwcn.CommonInterface.RingsAndRingParticipants"; } }

        internal override bool ModelChangesAllowed { get { return true; } }

        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            // No undo step is reported for this query, in contrast to the undoable redundancy
            // level check command.
            return TargetUndoBehavior.NoUndo;
        }

        public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null) throw new System.ArgumentNullException(nameof(command));

            simpleDescription = detailedDescription = tooltipText = command.CommandID;
        }
        #endregion

        #region PN: Macro support

        protected override ICommandMacroSupport MacroSupport { get; set; }

        #endregion
    }

    /// <summary>Command to get rings and their participants </summary>
    internal sealed class GetRingsCommandItem : BaseCommandItem, IGetRingsCommandItem
    {
        #region IGetRingsCommandItem Members

        /// <summary>Gets the rings of the specified subnet.</summary>
        /// <value>The rings of the specified subnet .</value>
        public System.Collections.Generic.IEnumerable<Mrp.IMrpRing> Rings { get; set; }

        #endregion

        #region construction

        public GetRingsCommandItem(IBaseCommand baseCommand, ICoreObject subnet, Interfaces.IGetRingsCommandItemMacroSupport commandItemMacroSupport)
            : base(baseCommand)
        {
            m_Subnet = subnet ?? throw new System.ArgumentNullException(nameof(subnet));
            // Both arguments are required; the subnet is type-checked and searched at execution,
            // and the macro support is handed to the base item through MacroSupport.
            MacroSupport = commandItemMacroSupport ?? throw new System.ArgumentNullException(nameof(commandItemMacroSupport));
        }
        #endregion

        protected override ICommandMacroItemSupport MacroSupport { get; }

        #region Internal stuff

        /// <summary>
        /// Only a subnet core object qualifies; any other object gives NotApplicable.
        /// </summary>
        public override CommonCommandResult CanExecuteInternal()
        {
            if (!m_Subnet.IsTypeOf(Model.SubnetData.FullName))
            {
                return CommonCommandResult.NotApplicable;
            }

            return CommonCommandResult.Successful;
        }
       
        public override CommonCommandResult ExecuteInternal()
        {
            // The type check is repeated so that execution does not rely on CanExecuteInternal
            // having run. On NotApplicable, Rings keeps its previous value, which is null if it
            // was never set.
            if (!m_Subnet.IsTypeOf(Model.SubnetData.FullName))
            {
                return CommonCommandResult.NotApplicable;
            }

            // Each run builds a new list that replaces Rings, so repeated executions do not
            // append, and a subnet with no rings yields an empty list.
            var rings = new System.Collections.Generic.List<Mrp.IMrpRing>();
            var ringIndex = 0;
            foreach (var ring in m_RingCollector.GetMrpRingsOfSubnet(m_Subnet))
            {
                // Incrementing before the name is built makes numbering start at 1, so the third
                // ring found gets the heading text followed by 3.
                ringIndex++;
                var ringName = PNFunctions.Heading_MrpRing + ringIndex;
                // The provider turns the raw participant collection into an IMrpRing carrying the
                // generated name.
                var mrpRing = m_MrpRingProvider.GetMrpRing(ring, ringName);
                rings.Add(mrpRing);
            }

            Rings = rings;
            return CommonCommandResult.Successful;
        }
        #endregion

        #region Private stuff

        private readonly ICoreObject m_Subnet;

        /// <summary>
        /// Each item owns its own provider and collector instances.
        /// </summary>
        private IMrpRingProvider m_MrpRingProvider = new Mrp.MrpRingProvider();

        private Interfaces.IRingCollector m_RingCollector = new RingCollector();

        #endregion
    }

    /// <summary>
    /// Yields the ring participant collections that the topology utilities report for a subnet's
    /// interfaces.
    /// </summary>
    internal class RingCollector : Interfaces.IRingCollector
    {
        /// <summary>
        /// As an iterator method, its body runs only when enumeration starts, which here is the
        /// foreach in GetRingsCommandItem.ExecuteInternal.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Basics.Basics.IConfigObjectCollection> GetMrpRingsOfSubnet(ICoreObject subnet)
        {
            // A null subnet yields an empty sequence instead of throwing.
            if (subnet == null)
            {
                yield break;
            }
            // The subnet is resolved to its config object and then to its interfaces, and the
            // rings are read from those interfaces.
            var subnetConfigObject = (Basics.Basics.IConfigObject)Basics.Utilities.CoreObjectExtensions.GetConfigObject(subnet);
            var subnetInterfaces = Basics.Utilities.NavigationUtilities.GetInterfacesOfSubnet(subnetConfigObject);
            var rings = Basics.Utilities.PnTopologyUtilities.GetRings(subnetInterfaces);

            // A null result from GetRings is treated the same as no rings.
            if (rings == null)
            {
                yield break;
            }

            foreach (var ring in rings)
            {
                yield return ring;
            }
        }
    }

    /// <summary>
    /// Derives a ring ID from its participants by combining their core object ID hashes with XOR.
    /// </summary>
    internal class RingIdGenerator : Interfaces.IRingIdGenerator
    {
        public int GetRingId(Basics.Basics.IConfigObjectCollection ringParticipants)
        {
            // Starting from 0 means an empty collection gets ID 0.
            var hash = 0;
            foreach (Basics.Basics.IConfigBase item in ringParticipants)
            {
                // XOR ignores order, so hashes 5 and 3 give 6 whichever comes first. A participant
                // listed twice cancels itself out.
                hash ^= item.CoreObject.Id.GetHashCode();
            }
            return hash;
        }
    }

    /// <summary>
    /// Immutable ring record; the name and the domain name must be non-null, while any int is
    /// accepted as the ID.
    /// </summary>
    internal class MrpRingDto : Mrp.IMrpRing
    {
        public MrpRingDto(string name, string mrpDomainName, int id)
        {
            Name = name ?? throw new System.ArgumentNullException(nameof(name));
            MrpDomainName = mrpDomainName ?? throw new System.ArgumentNullException(nameof(mrpDomainName));
            Id = id;
        }

        public string Name { get; }
        public string MrpDomainName { get; }
        public int Id { get; }
    }

    /// <summary>
    /// MRP ring participants data transfer object. Do not use outside of the library!
    /// </summary>
    public class MrpRingParticipantDto : Mrp.IMrpRingParticipant
    {
        /// <summary>
        /// No argument is checked, so null names are stored as given. instanceNumber stays null
        /// unless the multiple-instance path builds the record.
        /// </summary>
        public MrpRingParticipantDto(string deviceInterfaceName, string mrpDomainName, Mrp.MrpRole mrpRole, string ringPort1, string ringPort2, int? instanceNumber = null)
        {
            DeviceInterface = deviceInterfaceName;
            MrpDomainName = mrpDomainName;
            MrpRole = mrpRole;
            RingPort1 = ringPort1;
            RingPort2 = ringPort2;
            MrpInstance = instanceNumber;
        }

        public string DeviceInterface { get; }
        public int? MrpInstance { get; }
        public string MrpDomainName { get; }
        public Mrp.MrpRole MrpRole { get; }

        /// <summary>
        /// The private setters are only used by the constructor, so the ports are fixed once the
        /// record exists.
        /// </summary>
        public string RingPort1 { get; private set; }
        public string RingPort2 { get; private set; }
    }

    /// <summary>
    /// Builds participant records for the interface submodules of one ring in one subnet; the
    /// subnet and the ring are used only by the multiple-instance lookup.
    /// </summary>
    public class MrpRingParticipantCreator : Interfaces.IMrpRingParticipantCreator
    {
        private readonly Basics.Basics.IConfigBase m_Subnet;
        private readonly Basics.Basics.IConfigObjectCollection m_CurrentRing;

        public MrpRingParticipantCreator(Basics.Basics.IConfigBase subnet, Basics.Basics.IConfigObjectCollection currentRing)
        {
            m_Subnet = subnet ?? throw new System.ArgumentNullException(nameof(subnet));
            m_CurrentRing = currentRing ?? throw new System.ArgumentNullException(nameof(currentRing));
        }

        /// <summary>
        /// Returns null when a multiple-instance interface gets no instance number above zero, so
        /// callers must handle a null participant.
        /// </summary>
        public Mrp.IMrpRingParticipant CreateParticipant(Basics.Basics.IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule == null) throw new System.ArgumentNullException(nameof(interfaceSubmodule));

            // A missing PnMrpMaxInstances attribute reads as 0. Values 0 or 1 take the
            // single-instance path, while a value such as 2 goes to the instance lookup.
            if (interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnMrpMaxInstances", new Basics.Basics.AttributeAccessCode(), 0) <= 1)
            {
                return GetMrpRingParticipant(interfaceSubmodule);
            }
            else
            {
                // The instance number is resolved from the subnet, the ring and the submodule. A
                // result of 0 or less makes the method return null.
                var instanceWithPorts = MultipleMrp.MultipleMrpUtilities.GetInstanceNumberWithFallback(m_Subnet, m_CurrentRing, interfaceSubmodule);

                if (instanceWithPorts > 0)
                {
                    return GetMultipleMrpRingParticipant(interfaceSubmodule, instanceWithPorts);
                }

                return null;
            }
        }


        private Mrp.IMrpRingParticipant GetMrpRingParticipant(Basics.Basics.IConfigBase interfaceSubmodule)
        {
            // The device interface text is the container device item's name, a dot and the
            // submodule's name, so A and B give A.B.
            var deviceInterface = interfaceSubmodule.LinkAccess.GetLinkedObject((int)Automation.DomainModel.DeviceItemData.Container).CoreObject.GetName() + "." + interfaceSubmodule.CoreObject.GetName();
            // The domain here is the media redundancy domain of the whole interface.
            var mrpDomain = Basics.Utilities.NavigationUtilities.GetMediaRedundancyDomainOfInterface((Basics.Basics.IConfigObject)interfaceSubmodule.ConfigObject).CoreObject.GetName();
            // PnMrpRole is read as uint with default 0 and cast directly to MrpRole.
            var MrpRole = (Mrp.MrpRole)interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnMrpRole", new Basics.Basics.AttributeAccessCode(), 0u);
            GetMrpRingports(interfaceSubmodule, out string ringport1, out string ringport2);

            return new MrpRingParticipantDto(deviceInterface, mrpDomain, MrpRole, ringport1, ringport2);
        }

        private Mrp.IMrpRingParticipant GetMultipleMrpRingParticipant(Basics.Basics.IConfigBase interfaceSubmodule, int instanceNumber)
        {
            var deviceInterface = interfaceSubmodule.LinkAccess.GetLinkedObject((int)Automation.DomainModel.DeviceItemData.Container).CoreObject.GetName() + "." + interfaceSubmodule.CoreObject.GetName();
            // Unlike the single-instance path, the domain is the one assigned to this instance
            // number.
            var mrpDomain = MultipleMrp.MultipleMrpDataUtilities.GetDomainOfInstance(interfaceSubmodule.ConfigObject, instanceNumber).CoreObject.GetName();

            // The role is taken for this instance and cast to MrpRole when the record is built.
            var MrpRole = MultipleMrp.MultipleMrpUtilities.GetMultipleRole(interfaceSubmodule, instanceNumber);
            GetMultipleMrpRingports(interfaceSubmodule, instanceNumber, out string ringport1, out string ringport2);

            // Passing instanceNumber sets MrpInstance, which stays null on the single-instance
            // path.
            return new MrpRingParticipantDto(deviceInterface, mrpDomain, (Mrp.MrpRole)MrpRole, ringport1, ringport2, instanceNumber);
        }

        private void GetMrpRingports(Basics.Basics.IConfigBase interfaceSubmodule, out string ringport1, out string ringport2)
        {
            // Both ports start empty, and that is what callers get unless exactly two ring ports
            // are selected.
            ringport1 = ringport2 = string.Empty;
            // The selection comes from calling the submodule's GetSelectedRingPorts method through
            // a method data object. The result is read back from its SelectedRingPorts argument.
            var methodData = interfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GetSelectedRingPorts";
            interfaceSubmodule.BaseActions.CallMethod(methodData);
            var selectedPorts = (Basics.Basics.IConfigObjectCollection)methodData.Arguments["SelectedRingPorts"];
            // A null collection, or any count other than two, leaves both port names empty.
            if (selectedPorts != null && selectedPorts.Count == 2)
            {
                // Each port name is reduced by removing the device and interface name parts.
                ringport1 = PortUtility.GetPortNameWithoutDeviceNameAndInterfaceName((Basics.Basics.IConfigObject)selectedPorts[0].ConfigObject);
                ringport2 = PortUtility.GetPortNameWithoutDeviceNameAndInterfaceName((Basics.Basics.IConfigObject)selectedPorts[1].ConfigObject);
            }
        }

        private void GetMultipleMrpRingports(Basics.Basics.IConfigBase interfaceSubmodule, int instanceNumber, out string ringport1, out string ringport2)
        {
            // Both ports start empty and stay empty unless the instance has exactly two selected
            // ports.
            ringport1 = ringport2 = string.Empty;
            var interfaceSubmoduleHandler = new MultipleMrp.MultipleMrpInterfaceSubmoduleHandler(interfaceSubmodule);
            // The handler returns the port names of the given instance already as strings.
            var selectedPorts = interfaceSubmoduleHandler.GetSelectedPortsOfInstanceAsString(instanceNumber, false);
            if (selectedPorts.Count == 2)
            {
                ringport1 = selectedPorts[0];
                ringport2 = selectedPorts[1];
            }
        }
    }
    
}

/*
 * Collects the participants of one MRP ring on a subnet. Execution first checks that the subnet
 * object has the subnet type. It then takes, from the subnet's MRP rings, the first one whose
 * generated ID equals the ring's Id. For each member it builds a participant through an
 * MrpRingParticipantCreator made from the subnet config and that ring. Members the creator turns
 * down (returns null for) are left out, and the resulting list is stored in RingParticipants for
 * the caller to read after execution.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.DomainManagement.Interfaces;
using Siemens.Welrator.HwConfiguration.PNFunctions.Mrp;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.DomainManagement
{
    internal sealed class GetRingParticipantsCommandItem : BaseCommandItem, IGetRingParticipantsCommandItem
    {
        private readonly ICoreObject m_Subnet;
        private readonly IMrpRing m_CurrentRing;
        /// <summary>
        /// Null until an execution succeeds and left unchanged by a failed one; it can be an empty
        /// list if no member produced a participant.
        /// </summary>
        public IEnumerable<IMrpRingParticipant> RingParticipants { get; set; }
        private IRingCollector m_RingCollector = new RingCollector();
        private IRingIdGenerator m_RingIdGenerator = new RingIdGenerator();
        /// <summary>
        /// A factory delegate; one creator is made per execution and shared by all ring members.
        /// </summary>
        private readonly Func<IConfigBase, IConfigObjectCollection, IMrpRingParticipantCreator> m_GetMrpRingParticipantCreator =
            (subnetConfig, mrpRingParticipant) => new MrpRingParticipantCreator(subnetConfig, mrpRingParticipant);

        public GetRingParticipantsCommandItem(
            IBaseCommand baseCommand,
            ICoreObject subnet,
            IMrpRing currentRing,
            IGetRingParticipantsCommandItemMacroSupport commandItemMacroSupport)
            : base(baseCommand)
        {
            this.m_Subnet = subnet ?? throw new ArgumentNullException(nameof(subnet));
            this.m_CurrentRing = currentRing ?? throw new ArgumentNullException(nameof(currentRing));
            this.MacroSupport = commandItemMacroSupport ?? throw new ArgumentNullException(nameof(commandItemMacroSupport));
        }

        protected override ICommandMacroItemSupport MacroSupport { get; }

        public override CommonCommandResult CanExecuteInternal()
        {
            if (!this.m_Subnet.IsTypeOf(SubnetData.FullName))
            {
                return CommonCommandResult.ObjectStateNotCompatible;
            }

            return CommonCommandResult.Ok;
        }

        public override CommonCommandResult ExecuteInternal()
        {
            // The type check is repeated so that execution does not depend on CanExecuteInternal
            // having run first.
            if (!this.m_Subnet.IsTypeOf(SubnetData.FullName))
            {
                return CommonCommandResult.ObjectStateNotCompatible;
            }

            // Rings are matched by comparing the generated ring ID with the ring's Id; the first
            // match is used.
            IConfigObjectCollection mrpRingCollector = this.m_RingCollector.GetMrpRingsOfSubnet(this.m_Subnet).FirstOrDefault(x => this.m_RingIdGenerator.GetRingId(x) == this.m_CurrentRing.Id);

            if (mrpRingCollector == null)
            {
                // If no ring on the subnet has the requested ID, no participants are set.
                return CommonCommandResult.ObjectStateNotCompatible;
            }

            IList<IMrpRingParticipant> participants = new List<IMrpRingParticipant>();
            IMrpRingParticipantCreator creator = this.m_GetMrpRingParticipantCreator(this.m_Subnet.GetConfigObject(), mrpRingCollector);

            foreach (IConfigObject configObject in mrpRingCollector)
            {
                // The creator gets each member's inner config object, not the collection entry
                // itself.
                IMrpRingParticipant participant = creator.CreateParticipant(configObject.ConfigObject);

                if (participant != null)
                {
                    participants.Add(participant);
                }
            }

            this.RingParticipants = participants;

            return CommonCommandResult.Ok;
        }
    }
}

/*
 * Forwards links created or deleted on the RedundantPartner and LeadingRedundantPartner relations
 * to two notifiers. Events whose engineering state has any bit of a fixed mask set, or that
 * concern another relation, are dropped. For the rest, the logic-address capability notification
 * runs only when the change does not come from an undo, and the redundancy-mode notification on
 * the head module always runs afterwards. Creation and deletion follow the identical path.
 */
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.LinkChangeHandlers
{
    internal class RedundantPartnerHandler
    {
        /// <summary>
        /// Same value as the mask in HeadModuleToMastersystemHandler, but declared separately, so
        /// changing one leaves the other unaffected.
        /// </summary>
        private const Basics.Basics.EngineeringSystemStates MASK = (Basics.Basics.EngineeringSystemStates)805;

        private readonly IRedundancyModeChangeNotifier m_RedundancyModeChangeNotifier;
        private readonly ILAddressCapabilitesChangeNotifier m_LAddressCapabilitesChangeNotifier;

        public RedundantPartnerHandler(IRedundancyModeChangeNotifier redundancyModeChangeNotifier, ILAddressCapabilitesChangeNotifier lAddressCapabilitesChangeNotifier)
        {
            m_RedundancyModeChangeNotifier = redundancyModeChangeNotifier ?? throw new System.ArgumentNullException(nameof(redundancyModeChangeNotifier));
            m_LAddressCapabilitesChangeNotifier = lAddressCapabilitesChangeNotifier ?? throw new System.ArgumentNullException(nameof(lAddressCapabilitesChangeNotifier));
        }

        /// <summary>
        /// Handles the LinkCreated-event of the PNFunctions on the relations
        /// RedundantPartner and LeadingRedundantPartner
        /// </summary>
        public void OnLinkCreated(ILinkChangedEvent linkCreated)
        {
            if (linkCreated == null)
            {
                throw new System.ArgumentNullException(nameof(linkCreated));
            }

            if (HasInvalidSystemState(linkCreated) || !HasAnyOfRedundantPartnersChanged(linkCreated))
            {
                return;
            }

            // The event's config object is treated as the head module itself, so its core object
            // goes to the capability notifier unchanged, without climbing parents.
            if (!linkCreated.CreatedDuringUndo)
            {
                m_LAddressCapabilitesChangeNotifier.OnPossibleLAddressCapabilitesChange(linkCreated.ConfigObject.CoreObject);
            }

            // Runs for undo events as well, and comes after the capability update when that update
            // applies.
            m_RedundancyModeChangeNotifier.OnRedundancyModeChangePossibleOnHeadModule(linkCreated.ConfigObject);
        }

        /// <summary>
        /// Handles the LinkDeleted-event of the PNFunctions on the relations
        /// RedundantPartner and LeadingRedundantPartner
        /// </summary>
        public void OnLinkDeleted(ILinkChangedEvent linkDeleted)
        {
            if (linkDeleted == null)
            {
                throw new System.ArgumentNullException(nameof(linkDeleted));
            }

            if (HasInvalidSystemState(linkDeleted) || !HasAnyOfRedundantPartnersChanged(linkDeleted))
            {
                return;
            }

            if (!linkDeleted.CreatedDuringUndo)
            {
                m_LAddressCapabilitesChangeNotifier.OnPossibleLAddressCapabilitesChange(linkDeleted.ConfigObject.CoreObject);
            }

            m_RedundancyModeChangeNotifier.OnRedundancyModeChangePossibleOnHeadModule(linkDeleted.ConfigObject);
        }

        /// <summary>
        /// Either partner relation counts; any other relation id returns false.
        /// </summary>
        private bool HasAnyOfRedundantPartnersChanged(ILinkChangedEvent linkChanged)
        {
            return linkChanged.Relation.Id == DeviceItemData.RedundantPartner || linkChanged.Relation.Id == DeviceItemData.LeadingRedundantPartner;
        }

        private bool HasInvalidSystemState(ILinkChangedEvent linkChanged)
        {
            return FlagsEnumUtility.IsAny(linkChanged.EngineeringSystemState, MASK);
        }
    }
}

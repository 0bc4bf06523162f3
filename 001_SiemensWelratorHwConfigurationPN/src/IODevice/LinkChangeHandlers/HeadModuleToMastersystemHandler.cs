/*
 * Reacts to links created or deleted on the HeadModuleToMastersystem relation by telling the
 * redundancy-mode notifier that the redundancy mode behind an IO device connector may have
 * changed. Both handlers reject null and then share one path. That path drops events whose
 * engineering system state has any bit of a fixed mask set, filters on the relation id, and only
 * then notifies with the event's config object.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.LinkChangeHandlers
{
    internal class HeadModuleToMastersystemHandler
    {
        /// <summary>
        /// Fixed flag mask; if any of its bits is present in the event's engineering state, the
        /// notification is suppressed.
        /// </summary>
        private const Basics.Basics.EngineeringSystemStates MASK = (Basics.Basics.EngineeringSystemStates)805;

        private readonly IRedundancyModeChangeNotifier m_RedundancyModeChangeNotifier;

        public HeadModuleToMastersystemHandler(IRedundancyModeChangeNotifier redundancyModeChangeNotifier)
        {
            m_RedundancyModeChangeNotifier = redundancyModeChangeNotifier ?? throw new System.ArgumentNullException(nameof(redundancyModeChangeNotifier));
        }

        /// <summary>
        /// Handles the LinkCreated-event of the PNFunctions on the relation HeadModuleToMastersystem
        /// </summary>
        public void OnLinkCreated(ILinkChangedEvent linkCreated)
        {
            if (linkCreated == null)
            {
                throw new System.ArgumentNullException(nameof(linkCreated));
            }

            TrySendRedundancyModeChangeOnConnectorNotification(linkCreated);
        }

        /// <summary>
        /// Handles the LinkDeleted-event of the PNFunctions on the relation HeadModuleToMastersystem
        /// </summary>
        public void OnLinkDeleted(ILinkChangedEvent linkDeleted)
        {
            if (linkDeleted == null)
            {
                throw new System.ArgumentNullException(nameof(linkDeleted));
            }

            TrySendRedundancyModeChangeOnConnectorNotification(linkDeleted);
        }

        private void TrySendRedundancyModeChangeOnConnectorNotification(ILinkChangedEvent linkChanged)
        {
            if (HasInvalidSystemState(linkChanged))
            {
                return;
            }

            // Events for other relations can arrive here and are ignored; the config object's core
            // object is passed as the connector, and the notifier walks two parents up from it to
            // reach the head module.
            if (linkChanged.Relation.Id == DeviceItemData.HeadModuleToMastersystem)
            {
                m_RedundancyModeChangeNotifier.OnRedundancyModeChangePossibleOnConnector(linkChanged.ConfigObject.CoreObject);
            }
        }

        private bool HasInvalidSystemState(ILinkChangedEvent linkChanged)
        {
            return FlagsEnumUtility.IsAny(linkChanged.EngineeringSystemState, MASK);
        }
    }
}

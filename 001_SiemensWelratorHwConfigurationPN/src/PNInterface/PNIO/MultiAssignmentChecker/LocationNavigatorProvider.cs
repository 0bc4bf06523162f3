/*
 * Builds location navigators for messages about one interface submodule, which is held from
 * construction. Each public method picks a target core object and passes it, with the editor,
 * section, detail and location texts, unchanged to GeneralUtilities.GetLocationNavigator through
 * GetNavigatorInternal. The target is one of three objects: the controller-side interface reached
 * through the assigned default connector, the head module when the submodule has one, or the
 * submodule itself.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.MultiAssignmentChecker
{
    internal class LocationNavigatorProvider : ILocationNavigatorProvider
    {
        private ICoreObject m_InterfaceSubmodule;

        public LocationNavigatorProvider(ICoreObject interfaceSubmodule)
        {
            m_InterfaceSubmodule = interfaceSubmodule;
        }

        /// <summary>
        /// Gets a navigator to a mutually exclusive connector. In case of shared device the mutually exclusive connector is at IO Controller side, 
        /// otherwise the default connector is the mutually exclusive connector.
        /// </summary>
        public ILocationNavigator ToControllerInterface(string preferredEditor, string sectionName, string detailInfo, string locationText = null)
        {
            // When no default connector is assigned, or no controller connector is found for it,
            // this is null, and null is passed on as the target.
            var controllerInterfaceSubmodule = GetDefaultControllerInterfaceSubmodule(m_InterfaceSubmodule);
            return GetNavigatorInternal(controllerInterfaceSubmodule, preferredEditor, sectionName, detailInfo, locationText);
        }

        public ILocationNavigator ToHeadModuleIfPossible(string preferredEditor, string sectionName, string detailInfo, string locationText = null)
        {
            var coreObject = m_InterfaceSubmodule;

            // A null head module makes headModuleCore null through the null-conditional access, so
            // the interface submodule stays the target.
            var hm = DomainObjectFactorySID.FromInterfaceSubmodule(m_InterfaceSubmodule).Headmodule;
            var headModuleCore = hm?.ConfigObject.CoreObject;
            if (headModuleCore != null)
            {
                coreObject = headModuleCore;
            }

            return GetNavigatorInternal(coreObject, preferredEditor, sectionName, detailInfo, locationText);
        }
    
        public ILocationNavigator ToInterfaceSubmodule(string preferredEditor, string sectionName, string detailInfo, string locationText = null)
        {
            return GetNavigatorInternal(m_InterfaceSubmodule, preferredEditor, sectionName, detailInfo, locationText);
        }

        /// <summary>
        /// Picks the same target as ToHeadModuleIfPossible, using the same head-module lookup
        /// written as one expression.
        /// </summary>
        public ILocationNavigator GetNavigatorToHeadmoduleIfPossible(string preferredEditor, string sectionName, string detailInfo, string locationText = null)
        {
            var coreObject = m_InterfaceSubmodule;

            var headmoduleCore = DomainObjectFactorySID.FromInterfaceSubmodule(m_InterfaceSubmodule).Headmodule?.ConfigObject.CoreObject;
            if (headmoduleCore != null)
            {
                coreObject = headmoduleCore;
            }

            return GetNavigatorInternal(coreObject, preferredEditor, sectionName, detailInfo, locationText);
        }

        private ILocationNavigator GetNavigatorInternal(ICoreObject coreObject, string preferredEditor, string sectionName, string detailInfo, string locationText = null)
        {
            return GeneralUtilities.GetLocationNavigator(coreObject, preferredEditor, sectionName, detailInfo, locationText);
        }

        private ICoreObject GetDefaultControllerInterfaceSubmodule(ICoreObject interfaceSubmodule)
        {
            // The connector assigned as default is looked up on the IO device side and then mapped
            // to its IO controller connector, whose parent is the controller interface submodule.
            var mutuallyExclusiveConnUsed = IntegratedSharedIAndIoDeviceService.GetAssignedDefaultConnector(interfaceSubmodule);
            if (mutuallyExclusiveConnUsed == null)
            {
                return null;
            }

            return NavigationUtilities.GetIOControllerConnectorFromIODeviceConnector(mutuallyExclusiveConnUsed)
                    ?.GetParent();
        }
    }
}

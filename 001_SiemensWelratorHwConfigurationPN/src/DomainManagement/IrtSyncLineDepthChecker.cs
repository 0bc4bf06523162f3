/*
 * Reports whether a chain of directly connected interfaces that all belong to the given
 * participant set reaches more than 64 hops from the starting interface submodule. The public
 * method first rules out cases needing no check: too few participants, no IO connectors, or a sync
 * role other than Master, Domain or Sender. It then wraps the submodule in a typed object and
 * hands it to a recursive depth-first walk, which sets a flag shared by reference when any path
 * goes too deep.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement._Interface;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
    ///<summary>
    /// For internal use
    ///</summary>
    [ObfuscationAttribute(Exclude = true, ApplyToMembers = true)]
    internal class IrtSyncLineDepthChecker : IIrtSyncLineDepthChecker
    {
        ///<summary>
        /// For internal use only
        ///</summary>
        public bool IrtSyncLineDepthExceedsTheLimit(ICoreObject interfaceSubmodule, IEnumerable<ICoreObject> syncParticipants)
        {
            // Zero or one participant cannot form a line of connected interfaces, so the limit
            // cannot be exceeded.
            if (syncParticipants == null || syncParticipants.Count() <= 1)
            {
                return false;
            }

            List<ICoreObject> ioConnectors = NavigationUtilities.GetIOConnectors(interfaceSubmodule);

            if (ioConnectors == null || ioConnectors.Count == 0)
            {
                return false;
            }

            // Only the first IO connector's adjusted sync role decides whether the check runs at
            // all.
            PnIrtSyncRole syncRole = PnAttributeUtility.GetAdjustedSyncRole(ioConnectors.First());

            if ((syncRole != PnIrtSyncRole.Master) &&
                (syncRole != PnIrtSyncRole.Domain) &&
                (syncRole != PnIrtSyncRole.Sender))
            {
                return false;
            }

            bool lineDepthExceedsLimit = false;
            ITypedModelObjectPNInterface pnInterfaceTyped = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectPNInterface>(interfaceSubmodule, interfaceSubmodule.GetConfigObject().HwcnBasicsFacade);

            // The using block disposes the typed wrapper only after the whole recursive walk has
            // finished with it.
            using (pnInterfaceTyped)
            {
                // The walk starts at depth 0 with an empty path, and every recursive call writes
                // to the same flag.
                CheckLineDepthsOfSubmodule(pnInterfaceTyped, syncParticipants, ref lineDepthExceedsLimit, new List<ITypedModelObjectPNInterface>());
            }

            return lineDepthExceedsLimit;
        }

        private void CheckLineDepthsOfSubmodule(ITypedModelObjectPNInterface pnInterfaceTyped, IEnumerable<ICoreObject> syncParticipants, ref bool lineDepthExceedsLimit, List<ITypedModelObjectPNInterface> actualLine, int actualDepth = 0)
        {
            actualLine.Add(pnInterfaceTyped);

            // Depth counts hops from the start, so depth 64 (65 interfaces on the path) still
            // passes and depth 65 (66 interfaces) sets the flag.
            if (actualDepth > 64)
            {
                lineDepthExceedsLimit = true;

                return;
            }

            foreach (ITypedModelObjectPNInterface pnInterfaceConnected in PnNavigationUtility.GetDirectlyConnectedInterfaces(pnInterfaceTyped))
            {
                // Skipping interfaces already on the current path prevents endless cycles, a
                // neighbour outside the participant set ends that line, and once the flag is set
                // no further neighbours are explored.
                if (lineDepthExceedsLimit == false && !actualLine.Contains(pnInterfaceConnected) && syncParticipants.Contains(pnInterfaceConnected.CoreObject))
                {
                    // Each branch gets its own copy of the path, so one sibling's visits do not
                    // block another; an interface can therefore be reached again through a
                    // different branch.
                    CheckLineDepthsOfSubmodule(pnInterfaceConnected, syncParticipants, ref lineDepthExceedsLimit, new List<ITypedModelObjectPNInterface>(actualLine), actualDepth + 1);
                }
            }
        }
    }
}

/*
 * Lists the interface submodules among a station's linked logical elements, using the injected
 * helper to test each element. An empty sequence is returned when the station has no working
 * context or no linked elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.Conversion.ForcedRedundancyConversion
{
    internal class Station : IStation
    {
        private readonly ICoreObject m_Station;
        private readonly IInterfaceSubmoduleHelper m_InterfaceSubmoduleHelper;

        public Station(ICoreObject station, IInterfaceSubmoduleHelper interfaceSubmoduleHelper)
        {
            m_Station = station ?? throw new ArgumentNullException(nameof(station));
            m_InterfaceSubmoduleHelper = interfaceSubmoduleHelper ?? throw new ArgumentNullException(nameof(interfaceSubmoduleHelper));
        }

        public IEnumerable<ICoreObject> GetInterfaces()
        {
            IEnumerable<ICoreObject> result = Enumerable.Empty<ICoreObject>();

            if (GeneralUtilities.GetWorkingContext(m_Station) == null)
            {
                return result;
            }

            ICoreObject[] coreObjects;

            using (ICoreObjectCollection coreObjectCollection = m_Station.GetLinkedObjects(HWObjectData.LogicalElements, GetLinkedObjectsFlags.ReadOnly))
            {
                // The collection is copied to an array, so it can be disposed at the end of the
                // using block while the returned filter is enumerated later.
                coreObjects = coreObjectCollection.ToArray();
            }

            if (coreObjects.Length == 0)
            {
                return result;
            }

            // Where is deferred, so IsInterface runs each time the caller enumerates the result,
            // not here.
            return coreObjects.Where(le => IsInterface(le));
        }

        private bool IsInterface(ICoreObject logicalElement)
        {
            return m_InterfaceSubmoduleHelper.IsInterfaceSubmodule(logicalElement);
        }
    }
}

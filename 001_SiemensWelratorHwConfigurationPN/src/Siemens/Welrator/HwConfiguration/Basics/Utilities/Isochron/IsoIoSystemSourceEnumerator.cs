using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron
{
    /// <summary>
    /// The IO systems the isochronous IO systems of a CPU are made from: those its IO controller interfaces carry
    /// (given a controller interface, its own one).
    /// </summary>
    public class IsoIoSystemSourceEnumerator
    {
        private readonly ICoreObject m_Source;

        public IsoIoSystemSourceEnumerator(ICoreObject cpu)
        {
            m_Source = cpu;
        }

        public IEnumerable<ICoreObject> GetObjects()
        {
            if (m_Source == null)
            {
                return Enumerable.Empty<ICoreObject>();
            }

            IEnumerable<ICoreObject> interfaceSubmodules = DeviceItemType.IsInterfaceSubmodule(m_Source)
                ? new[] { m_Source }
                : NavigationUtilities.GetInterfaceSubmodules(m_Source).Cast<ICoreObject>();

            return interfaceSubmodules
                .Select(interfaceSubmodule => interfaceSubmodule.GetIOSystemFromIOContollerInterfaceSubmodule())
                .Where(ioSystem => ioSystem != null)
                .Distinct()
                .ToList();
        }
    }
}

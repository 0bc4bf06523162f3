using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Cir
{
    /// <summary>
    /// The objects that get the CiR attributes: for a controller interface the IO device connectors of its IO
    /// system; for one IO device (connector) that device itself.
    /// </summary>
    public class CirObjectCollector
    {
        public CirObjectCollector(CollectorType collectorType)
        {
            CollectorType = collectorType;
        }

        public CollectorType CollectorType { get; }

        public IEnumerable<ICoreObject> GetObjects(ICoreObject start)
        {
            if (start == null)
            {
                return Enumerable.Empty<ICoreObject>();
            }
            if (CollectorType == CollectorType.Decentral)
            {
                return new[] { start };
            }
            return NavigationUtilities.GetIoDevicesOfIoController(start).ToList();
        }
    }
}

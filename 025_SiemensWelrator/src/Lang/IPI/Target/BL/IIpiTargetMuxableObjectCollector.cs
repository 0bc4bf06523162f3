using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IPI.File.BL;

namespace Siemens.Welrator.Lang.IPI.Target.BL
{
    /// <summary>
    /// The ipi target muxable object collector, as its users call it.
    /// </summary>
    internal interface IIpiTargetMuxableObjectCollector
    {
        IDictionary<Guid, IpiTargetObjectData> CollectInstanceObjects(IDictionary<Guid, IpiTargetObjectData> types);
        IDictionary<Guid, IpiTargetObjectData> CollectTypeObjects();
        IEnumerable<IIpiTargetTypeProxy> CollectTypeProxies();
    }
}

/*
 * Gathers the safety-related core objects of every consumer used by the given plain trees and
 * hands each one to the base collector. Collect does the work, and it reads the trees passed to
 * the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Core.ConsistencyCheck;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.OpcUa.Client.Acp;

namespace Siemens.Welrator.Safety.OpcUa.Client.Acp
{
    internal class ConsumerUsedObjectsCollector : UsedFObjectsCollectorBase, IUsedObjectsCollector
    {
        private IEnumerable<IPlainTree> PlainTrees { get; } 

        public ConsumerUsedObjectsCollector(IEnumerable<IPlainTree> plainTrees)
        {
            PlainTrees = plainTrees;
        }

        public override void Collect()
        {
            // The first Distinct keeps a consumer shared by several trees from being expanded
            // twice. The second drops core objects reached through more than one consumer.
            IEnumerable<ICoreObject> objects = PlainTrees
                .SelectMany(t => t.GetClientSupplement().UsedFOpcUaConsumers)
                .Distinct()
                .SelectMany(c => c.GetAllSafetyRelatedCoreObjects())
                .Distinct();

            foreach (ICoreObject safetyRelatedObject in objects)
            {
                AddRelevantObject(safetyRelatedObject);
            }
        }
    }
}

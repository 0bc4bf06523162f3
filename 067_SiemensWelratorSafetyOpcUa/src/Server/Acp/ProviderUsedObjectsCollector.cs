/*
 * Collects the safety-related core objects of every OPC UA provider used across the given trees.
 * It gathers the providers from each tree's server supplement and drops duplicate providers. It
 * then flattens each provider's safety-related objects and drops duplicates again, so an object
 * shared by several providers is added once. Each remaining object is passed to the base class's
 * AddRelevantObject.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Core.ConsistencyCheck;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.OpcUa.Server.Acp
{
	internal class ProviderUsedObjectsCollector : UsedFObjectsCollectorBase, IUsedObjectsCollector
	{
		private IEnumerable<IPlainTree> PlainTrees { get; }

		public ProviderUsedObjectsCollector(IEnumerable<IPlainTree> plainTree)
		{
			PlainTrees = plainTree;
		}

		public override void Collect()
		{
			foreach (ICoreObject item in (from p in PlainTrees.SelectMany((IPlainTree t) => t.GetServerSupplement().UsedFOpcUaProviders).Distinct()
				select p.GetAllSafetyRelatedCoreObjects() into c
				from coreObject in c
				select coreObject).Distinct())
			{
				AddRelevantObject(item);
			}
		}
	}
}

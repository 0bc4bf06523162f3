using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener
{
	/// <summary>
	/// Adds the restoring-only data to the ordinary used-objects collector, so both can be passed
	/// wherever an IUsedObjectsCollector is expected.
	/// </summary>
	interface IRestoringUsedObjectsCollector : IUsedObjectsCollector
	{
		/// <summary>
        /// All constants which are defined on the global constant table.
        /// </summary>
        IDictionary<string, ICoreObject> AllGlobalConstantsByName { get; }

		/// <summary>
		/// At offline checking, few blocks must be collected at "special" IO-Wiring-Restoring case: e.g. module assignment change in Hw
		/// Here we collect the Tags and Constants of these blocks.
		/// </summary>
		/// <param name="fBlocks"></param>
		void CollectRemainingTagsAndConstantsForBlockToRecheck(IEnumerable<IFBlock> fBlocks);

        /// <summary>
        /// Held in a HashSet, so a block appears once no matter how many of its tag references fail
        /// to resolve.
        /// </summary>
        HashSet<IFBlock> BlocksWithUnresolvableTagRefs { get; }
    }
}

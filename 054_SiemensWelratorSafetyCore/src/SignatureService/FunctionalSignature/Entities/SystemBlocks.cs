/*
 * Top-level container with no parent that holds system blocks in a sorted dictionary keyed by
 * string. Blocks enumerates the blocks and AddSystemBlockElement adds one through the base
 * container.
 */
using System.Collections.Generic;

using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    internal class SystemBlocks : BaseContainerFunctionalElement<SortedKeyDictionary<string, IFunctionalElement>,string,IFunctionalElement>, ISystemBlocksHandler
    {
        public SystemBlocks(IFSignatureFactory fsignatureFactory,SortedKeyDictionary<string, IFunctionalElement> elements):
            base(null,fsignatureFactory,elements, 7)
        {
        }

        public IEnumerable<IFunctionalElement> Blocks
        {
            get { return Children; }
        }

        public uint AddSystemBlockElement(IFunctionalElement block)
        {
            // Returns the base container's uint result for the added child unchanged.
            return AddChildElement(block);
        }

        public override void Visualize(IVisualizer visualizer, int level)
        {
            // The cast selects the visualizer overload for base functional elements.
            visualizer.Visualize((BaseFunctionalElement)this,level);
        }
    }
}

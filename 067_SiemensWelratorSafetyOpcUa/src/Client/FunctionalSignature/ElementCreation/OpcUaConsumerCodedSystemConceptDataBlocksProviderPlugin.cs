/*
 * Reports the data blocks of a CPU's OPC UA consumers as system concept data blocks: first every
 * request instance's block, then every response instance's block, skipping consumers that lack
 * that instance.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Interface.Fom;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.ElementCreation
{
    internal class OpcUaConsumerCodedSystemConceptDataBlocksProviderPlugin : ISystemConceptDataBlocksProviderPlugin
    {
        public IEnumerable<IFDataBlock> GetSystemConceptDataBlocks(IFCpu fCpu)
        {
            // A consumer with both instances contributes two blocks, and the lazy sequence reads
            // FOpcUaConsumers twice when enumerated.
            return fCpu.FOpcUaConsumers().Where(x => x.HasRequestInstance).Select(t => t.RequestInstance.GetFBlock<IFDataBlock>())
                .Concat(fCpu.FOpcUaConsumers().Where(x => x.HasResponseInstance).Select(t => t.ResponseInstance.GetFBlock<IFDataBlock>()));
        }
    }
}

/*
 * Supplies the data blocks of a CPU's OPC UA providers as system concept data blocks. Only
 * providers that have an instance contribute, and each one yields the block of its instance,
 * requested as an IFDataBlock.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;


namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.ElementCreation
{

    internal class OpcUaProviderCodedSystemConceptDataBlocksProviderPlugin : ISystemConceptDataBlocksProviderPlugin
    {
        #region ISystemConceptDataBlocksProviderPlugin
        public IEnumerable<IFDataBlock> GetSystemConceptDataBlocks(IFCpu fCpu)
        {
            // Evaluated lazily, and empty when the CPU has no provider with an instance.
            return fCpu.FOpcUaProviders().Where(x => x.HasInstance).Select(t => t.Instance.GetFBlock<IFDataBlock>());
        }
        #endregion
    }

}

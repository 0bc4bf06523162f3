/*
 * Returns the system concept data blocks for a given IFCpu as a sequence of IFDataBlock.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension
{
  internal interface ISystemConceptDataBlocksProviderPlugin
  {
    IEnumerable<IFDataBlock> GetSystemConceptDataBlocks(IFCpu fCpu);
  }
}

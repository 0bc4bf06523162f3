/*
 * Enumerates runtime group trees and accepts more through AddRuntimegroupFETree. It also exposes
 * system blocks, calculated signatures, an IO wiring container and a query for all block elements.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
  internal interface IFProgramFETree : IEnumerable<IRuntimegroupFETree>, ISystemBlocksOwner
  {
    void AddRuntimegroupFETree(IRuntimegroupFETree runtimegroupFeTree);

    ICalculatedSignatures CalculatedSignatures { get; }

    ISystemBlocksHandler SystemBlocks { get; }

    IContainerFunctionalElement IoWirings { get; }

    IEnumerable<IBlockFunctionalElement> GetAllBlockFeElements();
    }
}

/*
 * Factory contract building a cover regenerator from an F-CPU together with F-blocks and
 * F-modules.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Common.OfflineDataBasedUploadRegeneration.Factory
{
    internal interface ICoverRegeneratorFactory
    {
        ICoverRegenerator CreateCoverRegenerator(IFCpu fCpu, IEnumerable<IFBlock> allFBlocks, IEnumerable<IFModule> fModules);
    }
}

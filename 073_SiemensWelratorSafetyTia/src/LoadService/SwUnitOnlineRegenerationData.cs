using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SwUnit;
using Siemens.Welrator.Safety.Tia.OnlineService.Factories;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    ///     OnlineRegenerationData variant for use in software units.
    ///     Collects all blocks from all software units marked as safety host or system library host.
    ///     Iterates over all software units and takes their AllBlocksSnapshot.
    /// </summary>
    internal class SwUnitOnlineRegenerationData : OnlineRegenerationData
    {
        public SwUnitOnlineRegenerationData(
            IFailsafeOnlineService failsafeOnlineService,
            IFCpu fCpu,
            IFailsafeProgramInfo onlineFProgramInfo,
            IBlockFactory blockFactory,
            IFailsafeObjectFactory failsafeObjectFactory)
            : base(failsafeOnlineService, fCpu, onlineFProgramInfo, blockFactory, failsafeObjectFactory)
        {
        }

        protected override IEnumerable<IOfflineBlockBase> GetAllBlocksSnapshot(IFCpu fCpu)
        {
            var allBlocks = new List<IOfflineBlockBase>();

            // A unit that is both kinds of host is still visited once.
            var swUnits = ((ICpuBase)fCpu).GetAllSoftwareUnits()
                .Where(u => u.IsSafetyHost || u.IsSystemLibraryBlocksHost);

            foreach (var swUnit in swUnits)
            {
                // A direct cast, so a host unit that does not implement IProvideFBlocksSnapshot
                // throws InvalidCastException rather than being skipped.
                var provider = (IProvideFBlocksSnapshot)swUnit;
                // Blocks are appended in unit order without de-duplication, so a block reported by
                // two units appears twice.
                allBlocks.AddRange(provider.AllBlocksSnapshot);
            }

            // Never null; empty when no unit matches.
            return allBlocks;
        }
    }
}

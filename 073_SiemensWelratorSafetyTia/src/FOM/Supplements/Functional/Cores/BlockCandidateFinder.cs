/*
 * Finds the library blocks in an F-CPU's failsafe program whose version GUID matches, optionally
 * narrowing them to one main role first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
    internal class BlockCandidateFinder:IBlockCandidateFinder
    {
        public IEnumerable<IFLibraryBlock> FindLibraryBlockWithGuid(Guid versionGuid, IFCpu fCpu, BlockMainRole? mainRole)
        {
            if (fCpu == null)
            {
                // A null CPU is rejected up front because the block list is read from its failsafe
                // program.
                throw new ArgumentNullException("fCpu");
            }
            var fLibraryBlocks = fCpu.FailsafeProgram.GetAllFExtensionBlocks().OfType<IFLibraryBlock>();
            if (mainRole.HasValue)
            {
                var role = mainRole.Value;
                // The role is copied to a non-nullable local so the lambda compares plain values;
                // without a role, blocks of every role stay.
                fLibraryBlocks = fLibraryBlocks.Where(x => x.Role.Equals(role));
            }
            // These Where filters are deferred and run only when the caller enumerates the result.
            return fLibraryBlocks.Where(x => x.VersionGuid.Equals(versionGuid));
        }
    }
}

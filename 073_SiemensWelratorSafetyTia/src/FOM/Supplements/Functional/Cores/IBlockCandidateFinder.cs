using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
    public interface IBlockCandidateFinder
    {
        /// <summary>
        /// The library blocks of the CPU's F-program with the version GUID (of the role, when one is given), as
        /// BlockCandidateFinder finds them.
        /// </summary>
        IEnumerable<IFLibraryBlock> FindLibraryBlockWithGuid(Guid versionGuid, IFCpu fCpu, BlockMainRole? mainRole);
    }
}

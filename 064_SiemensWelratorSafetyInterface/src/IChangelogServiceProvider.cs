using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// The name service uses the IChangelogServices to determine if a block has some outdated subroutine call.
    /// To query this information one has to enable the ChangeLog service which can be quite expensive if done over and over.
    /// Our IChangelogServices tries to get all that information at once and then cache the results.
    /// Call <code>SetOutdatedFBlocks</code> before getting a new name and <code>GetOutdatedFBlocks</code> to set the name.
    /// </summary>
    internal interface IChangelogServiceProvider
    {
        /// <summary>
        /// Tells the thing what blocks we are interested to receive the outdatedness of without any fuzz.
        /// Beware that blocks in the cache, which are not contained anymore in this set, are going to be wiped!
        /// </summary>
        /// <param name="fCpu">
        /// The CPU containing the blocks.
        /// </param>
        /// <param name="outdatedBlockRids">
        /// Wire-rids of all blocks we are interested to get the outdateness of.
        /// </param>
        void SetOutdatedFBlocks(IFCpu fCpu, IEnumerable<uint> outdatedBlockRids);

        /// <summary>
        /// Returns all wire-Rids of function blocks which are out-dated somehow.
        /// This can be that one used block has either no changelog services or that any used block is out of date.
        /// Be sure to have called <code>SetOutdatedFBlocks</code> before responsibly.
        /// </summary>
        /// <param name="fCpu">
        /// The CPU containing the blocks.
        /// </param>
        /// <returns>
        /// Wire-rids of all blocks being out-dated.
        /// </returns>
        IEnumerable<uint> GetOutdatedFBlocks(IFCpu fCpu);
    }
}

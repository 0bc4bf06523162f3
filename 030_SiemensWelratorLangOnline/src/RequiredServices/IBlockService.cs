using System.Collections.Generic;
using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    /// <summary>
    /// Interface to be implemented to enable access to online blocks.
    /// </summary>
    internal interface IBlockService
    {
        /// <summary>
        /// Gets all blocks.
        /// </summary>
        /// <param name="target">The target to access to.</param>
        IReadOnlyCollection<ISoftwareBlock> GetAllBlocks(ISwControllerTarget target);
    }
}

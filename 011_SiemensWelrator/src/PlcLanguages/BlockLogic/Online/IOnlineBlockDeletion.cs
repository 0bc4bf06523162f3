using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    /// <summary>
    /// Deletes blocks from an online target.
    /// </summary>
    internal interface IOnlineBlockDeletion
    {
        /// <summary>
        /// Delete blocks from specific set.
        /// Warning: Method will skip deleting, when specific block is not possible to delete. 
        /// </summary>
        /// <param name="onlineTarget">Online target system where to find all instances</param>
        /// <param name="blocksToDelete">Blocks to delete.</param>
        /// <returns>FrameworkResult if async or FrameworkResult.OK.</returns>
        int DeleteObjects(ICoreObject onlineTarget, IList<ICoreObject> blocksToDelete);
    }
}

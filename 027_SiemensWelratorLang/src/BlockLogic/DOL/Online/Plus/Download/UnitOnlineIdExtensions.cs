using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// The online ids of the program units of a download.
    /// </summary>
    internal static class UnitOnlineIdExtensions
    {
        /// <summary>
        /// The lowest online id of a user unit that none of the taken ids holds (user units have positive ids; 0 and -1
        /// belong to the system and mandatory units, see ISwUnit.Id).
        /// </summary>
        public static int GetNextFreeUnitOnlineID(this HashSet<int> takenOnlineIds)
        {
            int id = 1;
            while (takenOnlineIds.Contains(id))
            {
                id++;
            }
            return id;
        }
    }
}

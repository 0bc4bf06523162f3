namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV11Content.V12
{
    /// <summary>
    /// An algorithm to update V11 contents in tia.
    /// 
    /// This algorithm is used to be run on specific UpdateFLRV11xtoV12x classes to migrate information from V11 to V12
    /// in local memory.
    /// </summary>
    internal interface IUpdateAndFlushData
    {
        /// <summary>
        /// Returns false on failure.
        /// </summary>
        bool UpdateAndFlushData();
    }
}

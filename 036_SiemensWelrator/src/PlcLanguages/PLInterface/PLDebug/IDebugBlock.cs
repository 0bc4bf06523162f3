using System.Drawing;

#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    /// <summary>
    /// Status monitoring for one block in an editor.
    /// </summary>
    public interface IDebugBlock
    {
        /// <summary>
        /// this property enables and disables debugging. If debugging is disabled the status value do not
        /// have valid data. if disabled the contention needed to debug a block is removed.
        /// </summary>
        bool DebugMode
        {
            get;
            set;
        }

        /// <summary>
        /// This event is raised if the debugging service wants to be updated.
        /// </summary>
        event JobUpdateHandler RequestJobUpdate;

        /// <summary>
        /// Raised when register values have to be refreshed.
        /// </summary>
        event RegisterUpdateHandler UpdateRegisterDebugValues;

        /// <summary>
        /// This functions fills a single result element into the job. If the pos is bigger
        /// than PreferedJobSize() the data is read during the next processing phase.
        /// 
        /// If the csu has already delivered data, the status is handled with flag NoUpdateOfValue.
        /// </summary>
        /// <returns>
        /// return true the result could be calculted immediately. The application does not need to use
        /// the statusValue as job.
        /// </returns>
        bool FillJob(IDebugJob job, Rectangle screenRectangle, int UID);
        /// <summary>
        /// Same as the single-uid overload for several uids at once.
        /// </summary>
        bool FillJob(IDebugJob job, Rectangle screenRectangle, int[] UIDs);
        /// <summary>
        /// after every execution the data and element refrerences are newly updated by calling this functions
        /// </summary>
        void Update();

        /// <summary>
        /// Releases what the block holds for monitoring.
        /// </summary>
        void Cleanup();

        /// <summary>
        /// Switches the block between online and offline behaviour.
        /// </summary>
        bool OnlineMode
        {
            get;
            set;
        }

        /// <summary>
        /// Marks the given uids as forced idents.
        /// </summary>
        void UpdateForcedIdents(int[] UIDs);
    }
}

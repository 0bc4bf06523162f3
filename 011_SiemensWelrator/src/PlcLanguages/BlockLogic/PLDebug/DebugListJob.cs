using System;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.TisServer;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    /// <summary>
    /// Support class to implement <see cref="IDebugListJob"/>.
    /// </summary>
    public class DebugListJob : DebugJob, IDebugListJob
    {
        #region IDebugListJob Members

        IDebugJobList IDebugListJob.GetJobList()
        {

            // Without a server job there is no list to fetch, so callers get null instead of an
            // empty list.
            if (TisJob == null)
                return null;
            // The cast assumes the server job is a list job; any other job type makes it throw
            // InvalidCastException.
            ITisJobList tisJobList = ((ITisListJob)TisJob).GetJobList();
            // If Device is not a DebugDevice, the "as" cast passes null to the wrapper rather than
            // failing here.
            DebugJobList debugJobList = new DebugJobList(Device as DebugDevice, tisJobList);
            return debugJobList;
        }
        #endregion

        #region Protected implementation: IDisposable Members

        /// <summary>
        /// Implementation of <see cref="IDisposable.Dispose()"/> pattern.
        /// </summary>
        /// <param name="disposing">If set to <c>true</c> finalizer code must be skipped.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #endregion
    }
}

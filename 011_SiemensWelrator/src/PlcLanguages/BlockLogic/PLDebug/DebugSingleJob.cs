namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    /// <summary>
    /// The force job of a device (Force, SingleForce, NoForce): one job that all its clients share;
    /// DebugDevice hands the existing job out again and raises its ClientCount.
    /// </summary>
    public class DebugSingleJob : DebugJob
    {
        /// <summary>Number of clients fetching the job.</summary>
        int m_ClientCount;

        /// <summary>Number of clients fetching the job.</summary>
        internal int ClientCount
        {
            get { return m_ClientCount; }
            set { m_ClientCount = value; }
        }

        public DebugSingleJob()
            : base()
        {
            // The job starts with one client; Dispose only frees it once every client has released it.
            m_ClientCount = 1;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ClientCount--;

                // if we are still needed do not dispose
                if (ClientCount > 0)
                    return;
            }
            base.Dispose(disposing);
        }
    }
}

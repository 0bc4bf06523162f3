using System;

namespace Siemens.Welrator.Safety.FAL.CLR.Internal
{
	/// <summary>
	/// This is the OnlineOfflineComparisonResult_Wrapper class. It holds the comparison result of the actual PLC configuration and the 
    /// the current F_AL configuration of the backplane bus master.
	/// </summary>
	public class OnlineOfflineComparisonResult_Wrapper : IOnlineOfflineComparisonResult_Wrapper, IDisposable
	{
		/// <summary>
		/// No constructor sets this field in this type, so it is always null here.
		/// </summary>
		unsafe private IOnlineOfflineComparisonResult* m_onlineOfflineComparisonResult;

        private void BeforeDestruct()
        {
        }

        private void BeforeFinalize()
        {
        }

        /// <summary>
        /// Both hooks are empty, so disposing never releases the comparison result.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose ( [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing )
		{
            if (disposing)
                BeforeDestruct();
            else
                BeforeFinalize();
		}

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
			System.GC.KeepAlive(this);
		}
    }
}

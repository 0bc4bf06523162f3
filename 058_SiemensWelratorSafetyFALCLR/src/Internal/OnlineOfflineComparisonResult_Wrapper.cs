/*
 * Wraps a comparison result from the layer and exposes it read-only: each property returns the
 * matching value of the wrapped object on every read, with nothing stored here. The result pairs
 * the online and offline F-source address, F-destination address and F-parameter CRC, plus two
 * equality flags. Dispose only calls empty hooks, so it releases nothing.
 */
using System;
using Siemens.Welrator.Safety.F_AL.BL.Interfaces;

namespace Siemens.Welrator.Safety.FAL.CLR.Internal
{
	/// <summary>
	/// This is the OnlineOfflineComparisonResult_Wrapper class. It holds the comparison result of the actual PLC configuration and the 
    /// the current F_AL configuration of the backplane bus master.
	/// </summary>
	public class OnlineOfflineComparisonResult_Wrapper : IOnlineOfflineComparisonResult_Wrapper, IDisposable
	{
		/// <summary>
		/// Never reassigned after the constructor; a null argument makes every property throw on
		/// its first read.
		/// </summary>
		unsafe private IOnlineOfflineComparisonResult m_onlineOfflineComparisonResult;

		/// <summary>
		/// Wraps the comparison result of the layer.
		/// </summary>
		unsafe public OnlineOfflineComparisonResult_Wrapper( IOnlineOfflineComparisonResult onlineOfflineComparisonResult )
		{
			m_onlineOfflineComparisonResult = onlineOfflineComparisonResult;
		}

		public virtual System.UInt16 OnlineFSourceAddress { get { return m_onlineOfflineComparisonResult.OnlineFSourceAddress; } }

		public virtual System.UInt16 OfflineFSourceAddress { get { return m_onlineOfflineComparisonResult.OfflineFSourceAddress; } }

		public virtual System.UInt16 OnlineFDestinationAddress { get { return m_onlineOfflineComparisonResult.OnlineFDestinationAddress; } }

		public virtual System.UInt16 OfflineFDestinationAddress { get { return m_onlineOfflineComparisonResult.OfflineFDestinationAddress; } }

		public virtual System.UInt32 OnlineFParCrc { get { return m_onlineOfflineComparisonResult.OnlineFParCrc; } }

		public virtual System.UInt32 OfflineFParCrc { get { return m_onlineOfflineComparisonResult.OfflineFParCrc; } }

		/// <summary>
		/// Reports the layer's flag as is; it is not derived here from the four address values
		/// above.
		/// </summary>
		public virtual bool OnlineOfflineAddressesEquality { get { return m_onlineOfflineComparisonResult.OnlineOfflineAddressesEquality; } }

		public virtual bool OnlineOfflineCrcEquality { get { return m_onlineOfflineComparisonResult.OnlineOfflineCrcEquality; } }

        private void BeforeDestruct()
        {
        }

        private void BeforeFinalize()
        {
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose ( [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing )
		{
            // Both branches call empty methods, so disposing and finalizing behave the same.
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

using System;

using Siemens.Welrator.Safety.F_AL.BL.Interfaces;
using Siemens.Welrator.Safety.FAL.CLR.Internal;

namespace Siemens.Welrator.Safety.FAL.CLR.Internal
{
	/// <summary>
	/// This is the BackplaneBusMasterInformation_Wrapper class. It contains information about the backplane bus master. Any 
	/// information cannot be changed, e.g. there are not Set-methods. It is only a wrapper that delegate the call to the 
	/// unmanaged native part of the wrapper.
	/// </summary>
	internal class BackplaneBusMasterInformation_Wrapper : IBackplaneBusMasterInformation_Wrapper, IDisposable
	{
		#region data members

		/// <summary>
		/// Raw pointer into the native layer; this wrapper only stores it and never frees it, so
		/// the native side must outlive every use of this object.
		/// </summary>
		unsafe private IBackplaneBusMasterInformation m_BackplaneBusMasterInformation;
		/// <summary>
		/// Read from the native bus master information on first use, then kept.
		/// </summary>
		private string m_SerialNumber;

		#endregion
	
		#region ctor and dtor

		/// <summary>
		/// The constructor of the BackplaneBusMasterInformation_Wrapper class. 
		/// Argument "backplaneBusMasterInformation" is the pointer to the 
		/// backplane bus master information of the native c++ wrapper.
		/// </summary>
		unsafe public BackplaneBusMasterInformation_Wrapper( IBackplaneBusMasterInformation backplaneBusMasterInformation )
		{
			m_BackplaneBusMasterInformation = backplaneBusMasterInformation;
		}

		unsafe void AfterConstruct( )
		{
		}

		unsafe void BeforeDestruct( )
		{
		}

		/// <summary>
		/// Nothing is released here, so Dispose leaves the native object untouched.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose ( [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing )
		{
		}

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
			// Keeps this instance reachable until Dispose returns, so no finalizer can run while
			// the calls above are still executing.
			System.GC.KeepAlive(this);
		}

		
		#endregion

		/// <summary>
		/// The serial number of the backplane bus master (station serial number).
		/// </summary>
		public virtual string SerialNumber
		{
			get
			{
				if( Object.ReferenceEquals( m_SerialNumber, null ) )
					m_SerialNumber = m_BackplaneBusMasterInformation.SerialNumber;

				return m_SerialNumber;
			}
		}
	};


}// namespace Siemens.Welrator.Safety.FAL.CLR.Internal

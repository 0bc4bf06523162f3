/*
 * Builds the wrapper objects of the F_AL and connects the caller's objects to the layer below. The
 * constructor wraps the given device access and termination request, then passes both wrappers to
 * a new layer Factory that it keeps for its lifetime. Each Create method returns a new wrapper
 * around the layer object it is given, with no caching, so two calls with the same object give two
 * separate wrappers. Both Dispose and BeforeDestruct end in ReleaseAllObjects.
 */
using System;
using System.Runtime.InteropServices;

using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using Siemens.Welrator.Safety.F_AL.BL.Interfaces;
using Siemens.Welrator.Safety.FAL.CLR.Internal;

namespace Siemens.Welrator.Safety.FAL.CLR
{
	/// <summary>
	/// The entry class to the wrappers of the F_AL
	/// </summary>
	public partial class F_AL_Factory : IF_AL_Factory
	{
		#region data members

		/// <summary>
		/// The layer factory, built in the constructor from the two wrappers below.
		/// </summary>
		unsafe private IFactory m_factory;
		unsafe private IDeviceOnlineAccess m_DeviceOnlineAccess;
		unsafe private TerminationRequest m_TerminationRequest_Wrapper;
		/// <summary>
		/// Stored as given from the constructor, without a null check.
		/// </summary>
		private ICyclicLedFlashManager m_cyclicLedFlashManager;
		
		#endregion

		#region ctor and dtor

        unsafe public F_AL_Factory( ICyclicLedFlashManager cyclicLedFlashManager, IDeviceOnlineAccess deviceOnlineAccess,
            ITerminationRequest terminationRequestWrapper )
        {
			m_cyclicLedFlashManager = cyclicLedFlashManager;
			m_DeviceOnlineAccess = CreateDeviceOnlineAccess_Wrapper( deviceOnlineAccess );
			m_TerminationRequest_Wrapper = CreateTermination_Wrapper( terminationRequestWrapper );
			// Order matters: both wrappers must exist before the factory of the layer receives them.
			m_factory = new Factory( m_DeviceOnlineAccess, m_TerminationRequest_Wrapper );
			// Keeps this instance reachable until the constructor has finished its work.
			System.GC.KeepAlive(this);
		}

        private void BeforeDestruct( )
        {
            ReleaseAllObjects();
        }

		public virtual unsafe IModuleInformation_Wrapper CreateModuleInformation_Wrapper( IModuleInformation moduleInformation )
		{
			// The three wrapper methods are virtual, so a derived factory can return other wrapper
			// types.
			return new Siemens.Welrator.Safety.FAL.CLR.Internal.ModuleInformation_Wrapper( moduleInformation );
		}

		public virtual unsafe IOnlineOfflineComparisonResult_Wrapper CreateOnlineOfflineAddressesComparisonResult_Wrapper( IOnlineOfflineComparisonResult onlineOfflineComparisonResult )
		{
			return new Siemens.Welrator.Safety.FAL.CLR.Internal.OnlineOfflineComparisonResult_Wrapper( onlineOfflineComparisonResult );
		}

		public virtual unsafe IBackplaneBusMasterInformation_Wrapper CreateBackplaneBusMasterInformation_Wrapper( IBackplaneBusMasterInformation backplaneBusMasterInformation )
		{
			return new Siemens.Welrator.Safety.FAL.CLR.Internal.BackplaneBusMasterInformation_Wrapper( backplaneBusMasterInformation );
		}

		/// <summary>
		/// Not virtual, unlike the three methods above; the factory and LED manager are passed
		/// through so the bus master can later create modules and register them for flashing.
		/// </summary>
		public unsafe IBackplaneBusMaster_Wrapper CreateNewBackplaneBusMaster_Wrapper( IF_AL_Factory factory, IBackplaneBusMaster backplaneBusMaster,
			ICyclicLedFlashManager cyclicLedFlashManager )
		{
			return new Siemens.Welrator.Safety.FAL.CLR.Internal.BackplaneBusMaster_Wrapper( factory, backplaneBusMaster, cyclicLedFlashManager );
		}

		/// <summary>
		/// Wraps the caller's device access so that an exception it throws reaches the layer as a
		/// failed read or write.
		/// </summary>
		public unsafe IDeviceOnlineAccess CreateDeviceOnlineAccess_Wrapper( IDeviceOnlineAccess deviceOnlineAccess )
		{
			return new DeviceOnlineAccess( deviceOnlineAccess );
		}

		/// <summary>
		/// Calls ReleaseAllObjects whatever the value of disposing.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose ( [MarshalAs(UnmanagedType.U1)] bool disposing )
		{
			ReleaseAllObjects();
		}

		public void Dispose()
		{
			Dispose(true);
			// Called after Dispose(true), so a finalizer, if any, does not release the objects a
			// second time.
			System.GC.SuppressFinalize(this);
			System.GC.KeepAlive(this);
		}

        #endregion
	}

}

using System;

using Siemens.Welrator.Safety.F_AL.BL.Interfaces;

namespace Siemens.Welrator.Safety.FAL.CLR
{
	/// <summary>
	/// The entry of the wrappers of the F_AL: creates the backplane bus master wrapper, and the
	/// wrappers the bus master and its modules hand back.
	/// </summary>
	public interface IF_AL_Factory : IDisposable
	{
		IBackplaneBusMaster_Wrapper CreateBackplaneBusMaster_Wrapper( );

		IModule_Wrapper CreateModule_Wrapper( IBackplaneBusMaster backplaneBusMaster, System.Int32 slot, System.Int32 slotOffset,
			System.Int32 fSourceAdress, System.Int32 fDestinationAdress, ICyclicLedFlashManager cyclicLedFlashManager );

		IModule_Wrapper CreateModule_Wrapper( IBackplaneBusMaster backplaneBusMaster, System.Int32 slot, System.Int32 slotOffset,
			System.Int32 fSourceAdress, System.Int32 fDestinationAdress, System.Int32 numberOfFModule, System.Int32 numberOfAllFModules,
			ICyclicLedFlashManager cyclicLedFlashManager );

		IModuleInformation_Wrapper CreateModuleInformation_Wrapper( IModuleInformation moduleInformation );

		IOnlineOfflineComparisonResult_Wrapper CreateOnlineOfflineAddressesComparisonResult_Wrapper( IOnlineOfflineComparisonResult onlineOfflineComparisonResult );

		IBackplaneBusMasterInformation_Wrapper CreateBackplaneBusMasterInformation_Wrapper( IBackplaneBusMasterInformation backplaneBusMasterInformation );
	}
}

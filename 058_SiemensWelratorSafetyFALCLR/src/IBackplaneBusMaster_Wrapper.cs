namespace Siemens.Welrator.Safety.FAL.CLR
{
	/// <summary>
	/// The backplane bus master: its information and the F-Modules on its bus.
	/// </summary>
	public interface IBackplaneBusMaster_Wrapper
	{
		IBackplaneBusMasterInformation_Wrapper LoadBackplaneBusMasterInformation( );

		IModule_Wrapper CreateNewModule( System.Int32 slot, System.Int32 slotOffset, System.Int32 fSourceAdress, System.Int32 fDestinationAdress );

		IModule_Wrapper CreateNewModule( System.Int32 slot, System.Int32 slotOffset, System.Int32 fSourceAdress, System.Int32 fDestinationAdress,
			System.Int32 numberOfFModule, System.Int32 numberOfAllFModules );
	}
}

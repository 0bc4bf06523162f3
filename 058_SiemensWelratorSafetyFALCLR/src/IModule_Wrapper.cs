namespace Siemens.Welrator.Safety.FAL.CLR
{
	/// <summary>
	/// One F-Module on the backplane bus.
	/// </summary>
	public interface IModule_Wrapper
	{
		IModuleInformation_Wrapper LoadModuleInformation( );

		IOnlineOfflineComparisonResult_Wrapper CompareOnlineOfflineParameters( System.UInt32 fParameterDataRecordIndex, System.UInt32 fParCrc );

		bool LedFlash( );

		/// <summary>
		/// Flashes the LED once and, when that worked, once a cycle until <see cref="Cancel"/>.
		/// </summary>
		bool Blink( );

		bool Cancel( );
	}
}

using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
	/// <summary>
	///     Provides helper functions for RM, S2 (RP2) and R1 checks
	/// </summary>
	public interface ISystemRedundancyR1Helper
	{
		/// <summary>
		///     Indicates whether rsi config should evaluate checks for isochronous + IO controller +cshhandlers
		/// </summary>
		/// <returns>
		///     True if the project is R1 rsi and contains at least one isochronous module
		/// </returns>
		bool IsAdapterFrameworkModelBuilderNotExists();

		/// <summary>
		///     Indicates whether gsd of underlying device is R2/R1 enabled and supports R2/R1 for IO controller and IO
		///     device in this device.
		/// </summary>
		/// <returns>
		///     True if IO device, IO controller is supported
		/// </returns>
		bool IsPnIoRedundantIMSupported();

		/// <summary>
		///     Indicates whether the device itself supports R1/R2
		/// </summary>
		/// <returns>
		///     True if rsi config device
		/// </returns>
		bool IsR1Device();

		/// <summary>
		///     Indicates whether the project contains at least one R1 device
		/// </summary>
		/// <returns>
		///     True if rsi config
		/// </returns>
		bool IsR1Config();

		/// <summary>
		///     Gets the interface submodule.
		/// </summary>
		/// <value>
		///     The interface submodule.
		/// </value>
		IConfigBase InterfaceSubModule { get; }
	}
}

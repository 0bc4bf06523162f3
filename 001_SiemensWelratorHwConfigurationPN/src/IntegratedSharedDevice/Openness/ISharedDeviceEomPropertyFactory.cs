using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Openness
{
	/// <summary>
	///     The shared device integrated EOM property factory interface
	/// </summary>
	internal interface ISharedDeviceEomPropertyFactory
	{
		/// <summary>
		///     Gets a value indicating whether should handle the current device or not
		/// </summary>
		/// <returns>
		///     True if handles the current device, else false
		/// </returns>
		bool IsRelevant();

		/// <summary>
		///     Gets the  adapter for the current device configuration, contains additonal validation
		///     of attributes for integrated shared devices
		/// </summary>
		/// <returns>
		///     The property adapter preferably integrated designated for the corresponding device type.
		///     Otherwise shared device related property should be null.
		/// </returns>
		IPropertyAdapter GetPropertyAdapter();
	}
}

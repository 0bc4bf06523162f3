using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Helpers
{
	/// <summary>
	///     Interface to define event strategy for shared device scenario
	/// </summary>
	internal interface ISharedDeviceEventStrategy
	{
		/// <summary>
		///     Gets a value indicating whether the component shall be enabled or not
		/// </summary>
		bool IsEnabled { get; }

		/// <summary>
		///     Gets the possible values
		/// </summary>
		List<NamedValue> PossibleValues { get; }

		/// <summary>
		///     Gets the configuration facade
		/// </summary>
		IHwcnBasicsFacade Facade { get; }

		/// <summary>
		///     Invalidate strategy
		/// </summary>
		void Invalidate();
	}
}

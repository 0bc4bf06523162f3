using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role
{
	/// <summary>
	///     Subordinated decentral interface
	/// </summary>
	internal interface ISubordinatedDecentralInterfaceRole
	{
		/// <summary>
		///     Gets the list of the stationId of the decentral interface
		/// </summary>
		IEnumerable<string> DecentralInterfaceIds { get; }
	}
}

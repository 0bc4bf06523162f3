using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
	/// <summary>
	/// Requesting tooltip handler
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="args">Information about requesting tooltip.</param>
	[PublicUse]
	public delegate void RequestingToolTipHandler(object sender, RequestingToolTipArgs args);
}

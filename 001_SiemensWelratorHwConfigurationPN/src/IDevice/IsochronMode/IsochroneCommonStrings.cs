/*
 * Holds string constants for isochronous virtual submodules: one type name and several key names.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.IsochronMode;

internal class IsochroneCommonStrings
{
	/// <summary>
	/// The literal escapes its backslash, so the stored value has one.
	/// </summary>
	public const string VirtualPnIsochronSubmoduleTypeName = "IDevice\\MDD_Virtual_PnIsochronSubmodule_1.0";

	public const string DriveDevice = "DriveDevice";

	public const string DriveObject = "DriveObject";

	public const string SlotNumber = "SlotNumber";

	public const string Telegramm = "Telegramm";

	public const string FDestination = "FDestination";

	public const string OutputAddress = "OutputAddress";
}

using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Fingerprints.Discovery
{
	/// <summary>
	/// Arguments for initialization of the container.
	/// </summary>
	[PublicUse]
	public sealed class FingerprintContainerInizializerData
	{
	}
}

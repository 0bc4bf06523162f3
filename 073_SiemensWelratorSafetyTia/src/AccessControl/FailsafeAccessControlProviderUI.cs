namespace Siemens.Welrator.Safety.Tia.AccessControl
{
	/// <summary>
	/// Provides security access control for the plcs, which the user is working with in the GUI
	/// </summary>
	internal sealed class FailsafeAccessControlProviderUI : FailsafeAccessControlProviderBase
	{
		/// <summary>
		/// Private constructor: instances are created only by the component framework.
		/// </summary>
		private FailsafeAccessControlProviderUI()
		{
		}
	}
}

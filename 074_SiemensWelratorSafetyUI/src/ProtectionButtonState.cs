namespace Siemens.Welrator.Safety.UI
{
	/// <summary>
	/// Enumeration of the different possible states for the Protection Button.
	/// </summary>
	public enum ProtectionButtonState
	{
		/// <summary>
		/// The define state of the button. The password is not defined.
		/// </summary>
		Define,
		/// <summary>
		/// The change state of the button. The password is defined.
		/// </summary>
		Change,
		/// <summary>
		/// The login state of the button. The password is define, but not set (online-authorization)
		/// </summary>
		Login,
		/// <summary>
		/// The logoff state of the button. The whole authorization set and defined.
		/// </summary>
		Logoff
	}
}

namespace Siemens.Welrator.Hmi.Utah.Common.UI.CaptionControl
{
	/// <summary>
	/// The buttons of a caption: auto-hide, normal (restore) and close.
	/// </summary>
	public enum ButtonActions
	{
		Auto,
		Normal,
		Close
	}
}

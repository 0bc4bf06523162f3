namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// How a frame is shown.
	/// </summary>
	public enum CustomVisibleStates
	{
		Undefined,
		Hidden,
		StayInvisible,
		Visible,
		show,
		Shown,
		VisibleFloating,
		VisibleLight,
		ControlVisible,
		MakeControlVisible,
		OnAppStart,
		Service,
		VisiableAndNoHideWhenDocumentManagerMin
	}
}

namespace Siemens.Welrator.Hmi.Utah.Common.UI.CaptionControl
{
	/// <summary>
	/// The caption of a docking frame with its buttons.
	/// </summary>
	public interface ICaption
	{
	}
}

namespace Siemens.Welrator.Hmi.Utah.Common.UI.SnapInBaseUI
{
	/// <summary>
	/// A view that can be printed.
	/// </summary>
	public interface IViewPrinting
	{
	}
}

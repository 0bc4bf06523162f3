namespace Siemens.Welrator.Hmi.Utah.Common.UI.Theme
{
	/// <summary>
	/// The theme's renderer of tool bars, kept by the tool bar controls; they paint in their
	/// default look.
	/// </summary>
	public interface IToolBarRenderer
	{
	}
}

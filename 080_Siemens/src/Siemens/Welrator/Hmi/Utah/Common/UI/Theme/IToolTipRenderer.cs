namespace Siemens.Welrator.Hmi.Utah.Common.UI.Theme
{
	/// <summary>
	/// The theme's renderer of tool tips; tool tips keep their default look.
	/// </summary>
	public interface IToolTipRenderer
	{
	}
}

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding
{
	/// <summary>
	/// An area of a grid: its rows and columns.
	/// </summary>
	public class AreaDescription
	{
	}
}

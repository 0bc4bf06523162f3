namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	/// <summary>
	/// A colour picker drop-down of a tool bar, named after the colour property it sets
	/// ("BackColor", "ForeColor").
	/// </summary>
	public interface IColorPickerButton
	{
		string Name { get; }
	}
}

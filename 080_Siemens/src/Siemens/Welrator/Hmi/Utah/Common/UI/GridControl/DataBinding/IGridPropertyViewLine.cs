namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding
{
	/// <summary>
	/// A property row of a grid property view: the property (by name) of the object it shows.
	/// </summary>
	public interface IGridPropertyViewLine
	{
		object SelectedObject { get; set; }

		/// <summary>The name of the property.</summary>
		string Name { get; }
	}
}

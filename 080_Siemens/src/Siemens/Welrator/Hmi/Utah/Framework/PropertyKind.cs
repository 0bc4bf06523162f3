namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// The objects of a row of the grid property view, by their place in the row's object list: the
	/// property line, then the row header.
	/// </summary>
	public enum PropertyKind
	{
		Text = 0,
		Header = 1
	}
}

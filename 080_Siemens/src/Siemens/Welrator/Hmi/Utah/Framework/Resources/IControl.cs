namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// A frame resource placed in another: its parent and whether it shows.
	/// </summary>
	public interface IControl
	{
		IControl Parent { get; }
		bool Visible { get; set; }
	}
}

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// Creates the context menus of the frame's resources.
	/// </summary>
	public interface IContextMenuCreator
	{
	}
}

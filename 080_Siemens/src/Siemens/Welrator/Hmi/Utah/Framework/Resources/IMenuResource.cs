namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// A menu of the frame (a resource).
	/// </summary>
	public interface IMenuResource : IResource
	{
	}
}

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// A resource whose visibility the user customizes (a docking frame, a tool bar): its state
	/// and the snap-in type it belongs to by name.
	/// </summary>
	public interface ICustomResource : IResource
	{
		CustomVisibleStates CustomVisibleState { get; set; }
		string SnapInTypeName { get; }
	}
}

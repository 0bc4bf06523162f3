
namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>What a drag-and-drop merger does after an owner has handled a drop.</summary>
	public enum DragDefaultBehavior
	{
		BypassStandardCode
	}
}


namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>Whether and how a merger can paste its root objects into a target.</summary>
	public enum CanPasteResults
	{
		CanPasteError,
		Disabled,
		Ok,
		Yes,
		SingleObject,
		MultipleObjects
	}
}

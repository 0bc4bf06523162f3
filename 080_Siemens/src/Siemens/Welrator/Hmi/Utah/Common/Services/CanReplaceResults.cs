
namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>Whether a merger can replace a target by its root objects.</summary>
	public enum CanReplaceResults
	{
		CanNotReplace
	}
}

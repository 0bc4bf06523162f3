using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Library
{
	/// <summary>
	/// The interface of a screen module type: the handles of its categories
	/// (IHmiPropertyInterfaceCategory).
	/// </summary>
	public interface IHmiPropertyInterface
	{
		IHmiObjectHandleList Categories { get; }
	}
}

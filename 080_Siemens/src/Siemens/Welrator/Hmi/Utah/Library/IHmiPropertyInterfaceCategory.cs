using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Library
{
	/// <summary>
	/// A category of the interface of a screen module type: its name and the interface
	/// properties in it.
	/// </summary>
	public interface IHmiPropertyInterfaceCategory : IHmiObject
	{
		IHmiObjectHandleList InterfaceProperties { get; }
	}
}

using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Modules.ScreenModules
{
	/// <summary>The event interface of a screen module type: the handles of its events (IHmiEventInterfaceEvent).</summary>
	public interface IHmiEventInterface
	{
		IHmiObjectHandleList InterfaceProperties { get; }
	}
}

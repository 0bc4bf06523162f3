using System.Drawing;

using Siemens.Welrator.Hmi.Utah.GraphX;


namespace Siemens.Welrator.Hmi.Utah.Modules.ScreenModules
{
	/// <summary>
	/// An instance of a screen module type placed in a screen: its size, and the update of the runtime
	/// information of its interface after a change.
	/// </summary>
	public interface IHmiScreenModuleView : IHmiScreenItem
	{
		Size Size { get; set; }

		void UpdateEs2RtInformation();
	}
}

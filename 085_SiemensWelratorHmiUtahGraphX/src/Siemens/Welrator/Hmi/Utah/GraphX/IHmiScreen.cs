using System.Drawing;

namespace Siemens.Welrator.Hmi.Utah.GraphX
{
	/// <summary>An HMI screen: the size of its device's screen, which the screen fills.</summary>
	public interface IHmiScreen
	{
		Size ScreenDeviceSize { get; }
	}
}

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.GraphX;

namespace Siemens.Welrator.Hmi.Utah.Modules.ScreenModules
{
	/// <summary>
	/// A property of a screen module type's interface: an instance of the module on a screen gets a
	/// value for it, or, where it is animatable, a tag.
	/// </summary>
	public interface IHmiPropertyInterfaceProperty : IHmiObject
	{
		bool Animatable { get; }

		/// <summary>Connects the tag to this property of the module instance.</summary>
		void ConnectTagToProperty(IHmiScreenItem moduleInstance, IHmiObject tag);
	}
}

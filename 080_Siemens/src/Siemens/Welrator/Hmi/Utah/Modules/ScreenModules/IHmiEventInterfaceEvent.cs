using System.Collections;

using Siemens.Welrator.Hmi.Utah.GraphX;
using Siemens.Welrator.Hmi.Utah.Scripting;


namespace Siemens.Welrator.Hmi.Utah.Modules.ScreenModules
{
	/// <summary>One event of the event interface of a screen module type.</summary>
	public interface IHmiEventInterfaceEvent
	{
		/// <summary>Has the event of the module's instance call the user script with the parameters given.</summary>
		void ConnectUserScriptToEvent(IHmiScreenItem moduleInstance, IUserScript userScript, ArrayList parameters);
	}
}

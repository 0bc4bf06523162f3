using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Modules.ScreenModules
{
	/// <summary>
	/// The project service the screen module extenders register with; it finds the screen module types
	/// that an extender's attribute is connected to.
	/// </summary>
	public interface IScreenModuleExtenderService
	{
		void Register(IScreenModuleExtender extender);

		void UnRegister(IScreenModuleExtender extender);

		/// <summary>The handles of the screen module types of the context connected to the named attribute.</summary>
		IHmiObjectHandleList FindModuleWith(IContext context, string attributeName);
	}
}

using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Modules.ScreenModules
{
	/// <summary>The manager of the screen module types (IHmiScreenModuleType) of a project.</summary>
	public interface IHmiScreenModuleTypeManager : IHmiObjects
	{
	}
}

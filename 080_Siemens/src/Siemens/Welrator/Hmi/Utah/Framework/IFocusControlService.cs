namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// The service of the control that has the focus, for the edit commands.
	/// </summary>
	public interface IFocusControlService
	{
	}
}

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The events an HMI object raises.
	/// </summary>
	public interface IHmiObjectEvents
	{
	}
}

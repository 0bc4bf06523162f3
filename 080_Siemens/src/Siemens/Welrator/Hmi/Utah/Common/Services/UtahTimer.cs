namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// A timer that ticks on the user interface thread.
	/// </summary>
	public class UtahTimer : System.Windows.Forms.Timer
	{
	}
}

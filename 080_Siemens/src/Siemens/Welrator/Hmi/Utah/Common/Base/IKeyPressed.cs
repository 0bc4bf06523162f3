using System.Windows.Forms;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// An editor that reports the keys pressed in it.
	/// </summary>
	public interface IKeyPressed
	{
		event KeyEventHandler KeyPressed;
	}
}

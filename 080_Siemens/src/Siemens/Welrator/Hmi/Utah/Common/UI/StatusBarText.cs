using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI
{
	/// <summary>
	/// Definition of delegate for StatusText changed event
	/// </summary>
	/// <param name="text">new used text of StatusBar</param>
	public delegate void StatusTextChangedHandler( string text );
}

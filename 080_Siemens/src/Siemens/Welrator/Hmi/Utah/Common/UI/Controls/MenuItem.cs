namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar;

	/// <summary>
	/// A menu entry of the frame's menus (e.g. the window list): a menu item resource that routes its
	/// click through the command context it is connected to, like the bar entries it is made from.
	/// </summary>
	public class MenuItem : MenuItemX
	{
	}
}

namespace Siemens.Welrator.Hmi.Utah.Common.UI.TabbedControl
{
	/// <summary>
	/// What a mouse click on the tabbed control hit.
	/// </summary>
	public enum TabbedActions
	{
		None,
		TabClicked
	}
}

namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// Handles the selection of a view.
	/// </summary>
	public delegate void ViewSelectedEventHandler(object sender, ViewSelectedEventArgs args);
}

namespace Siemens.Welrator.Hmi.Utah.Common.UI.VirtualListViewControl
{
	public delegate void SortEventHandler(object sender, SortEventArgs e);
}

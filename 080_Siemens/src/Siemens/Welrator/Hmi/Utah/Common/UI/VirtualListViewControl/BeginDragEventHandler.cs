namespace Siemens.Welrator.Hmi.Utah.Common.UI.VirtualListViewControl
{
	public delegate void BeginDragEventHandler(object sender, BeginDragEventArgs e);
}

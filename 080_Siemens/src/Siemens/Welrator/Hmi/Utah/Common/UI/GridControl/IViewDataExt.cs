using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl
{
	/// <summary>
	/// View data of a grid with rows in a hierarchy that expand and collapse.
	/// </summary>
	public interface IViewDataExt : IViewData
	{
		bool HasChildRow(object rowIdent);
		bool IsRowExpanded(object rowIdent);
		bool IsRowCollapsed(object rowIdent);
		int ExpandRow(object rowIdent);
		int CollapseRow(object rowIdent);
	}
}

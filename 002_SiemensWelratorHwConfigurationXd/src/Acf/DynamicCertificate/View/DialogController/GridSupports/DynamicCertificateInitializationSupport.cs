/*
 * Sets the grid's fixed layout: row headers visible, normal body view mode, and no column
 * reordering by dragging.
 */
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.DialogController.GridSupports
{
	internal class DynamicCertificateInitializationSupport : IInitializationSupport
	{
		public void SetLayout(Grid grid)
		{
			grid.RowHeader.RowHeaderVisible = true;
			grid.Body.GridViewMode = ViewMode.Normal;
			grid.ColumnHeader.AllowColumnReorder = false;
		}
	}
}

using DevExpress.XtraEditors.Repository;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar
{
	/// <summary>
	/// The spin editor of a tool bar's edit item (the bar gives it the edit item, its start value and
	/// its button).
	/// </summary>
	public class RepositoryItemSpinEditX : RepositoryItemSpinEdit
	{
	}
}

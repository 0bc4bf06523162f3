/*
 * Stores the primary grid, secondary grid and containing view that derived layout adapters
 * position and draw between; SetControlRefereces must be called before any adapter method that
 * uses them, since the properties are null until then.
 */
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.PriSecGridsViewBase
{
    public abstract class LayoutAdapterBase
	{
		private LabelGridControl primarygridbase;
		protected LabelGridControl PrimaryGridBase
		{
			get
			{
				return primarygridbase;
			}
		}
		private LabelGridControl secondarygridbase;
		protected LabelGridControl SecondaryGridBase
		{
			get
			{
				return secondarygridbase;
			}
		}
		private Control prisecgridbase;
		protected Control PriSecGridsViewBase
		{
			get
			{
				return prisecgridbase;
			}
		}
		public virtual void SetControlRefereces(LabelGridControl PrimaryGridBase, LabelGridControl SecondaryGridBase, Control PriSecGridsViewBase)
		{
			primarygridbase = PrimaryGridBase;
			secondarygridbase = SecondaryGridBase;
			prisecgridbase = PriSecGridsViewBase;
		}
	}
}

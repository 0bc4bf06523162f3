/*
 * Shows a primary list grid and a secondary range grid side by side, using the horizontal layout.
 * The constructor hides the right-hand label grid and gives the range grid a reference back to
 * this control. Before the base connects the view data, the list grid receives this control's
 * baseHandle. Headline reads and writes the inherited showHeadline flag.
 */
using Siemens.Welrator.Hmi.Utah.Common.UI.PriSecGridsViewBase;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Text.UI;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	public class TextImageListControl : PriSecGridsViewBase
	{
		public TextImageListControl(IPrimaryGridBase primaryGridBase, ISecondaryGridBase secondaryGridBase)
			: base(primaryGridBase, secondaryGridBase, LayoutKind.HorizontalAssignment )
		{			
			// Hide the label grid control of the right grid
			this.labelgridctrlRight.Visible = false;
			
			RangeGridBase rangeGridBase = RightGridViewBase as RangeGridBase;
			if( null != rangeGridBase )
			{
				rangeGridBase.parentTextImageListControl = this;
			}
		}

		protected override void DoConnectViewData(Utah.Common.Base.IHmiObjectMemberSelector memberSelector)
		{
			ListGridBase listGridBase = LeftGridViewBase as ListGridBase;
			if( null != listGridBase )
			{
				// This is set before calling the base, so the list grid already holds the handle
				// while the view data is connected.
				listGridBase.ParentHandle = this.baseHandle;
			}

			base.DoConnectViewData (memberSelector);
		}

		public bool Headline
		{
			get
			{
				return this.showHeadline;
			}
			set
			{
				this.showHeadline = value;
			}
		}
	}
}

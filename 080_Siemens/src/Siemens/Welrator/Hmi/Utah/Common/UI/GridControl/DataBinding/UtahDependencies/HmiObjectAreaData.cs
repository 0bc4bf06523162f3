namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies
{
	/// <summary>
	/// Summary description for HmiObjectAreaData.
	/// </summary>
	public class HmiObjectAreaData : IAreaData
	{
		private HmiObjectViewData viewData;
		private AreaDescription containedArea;

		public HmiObjectAreaData(HmiObjectViewData viewData)
		{
			this.viewData = viewData;
		}

		//Implementation of  IAreaData 
		public AreaDescription ContainedArea { 
			get { return containedArea; } 
			// Rejected values are ignored without an error, leaving the previous area in place.
			set { 
				// important: do not allow "all columns" because we have only
				// rowheader, columnHeader and 1 datacolumn in the view data
				if (AreaDescription.AllColumns == value.ColumnIdentifiers) return;

				// important: do not allow special row and column identifiers 
				// such as mostleftcolumn because we have  columns in the view data
				for (int i=0; i<value.ColumnIdentifiers.Length; i++) {
					// Marker identifiers are compared by string value.
					if ("_mostleftcolumn_" == value.ColumnIdentifiers[i]
						|| "_mostrightcolumn_" == value.ColumnIdentifiers[i]) return;
				}

				containedArea = value;
			} 
		}//ContainedArea

		public CellDescription this [string colIdent, object rowIdent] {
			get { 
				// Without a view, reads give null and writes are ignored.
				if (null == viewData) return null;
					
				return viewData.GetCell(colIdent, rowIdent);
			}
			set {
				if (null == viewData) return;

				viewData.SetCell(colIdent, rowIdent, value);
			} 
		}//this[]
	}//HmiObjectAreaData
}

/*
 * Presents an HMI object collection in a grid with three columns: Name, ListRange and Comment.
 * Each column is built from the same string constant for both of its arguments. The constructor
 * hands the collection and those columns to the base, with no row header column.
 * GetColumnDescriptions then turns the base's column identifiers into descriptions that split a
 * given width evenly.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.PriSecGridsViewBase;
using UtahDependencies = Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using UtahGridAdapter = Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>
    /// Adapter between a list of HmiObjects and a grid control. Implements the IGridViewData interface.
    /// </summary>
    public class ListGridViewData : UtahDependencies.HmiObjectViewData, IGridBaseViewData
    {
        /// <summary>
        /// These identifiers both build the columns in the constructor and match them in
        /// GetColumnDescriptions, so changing a value affects both places at once.
        /// </summary>
        internal const string columnNameId = "Name";
        internal const string columnListRangeId = "ListRange";
        internal const string columnCommentId = "Comment";
        /// <summary>
        /// The constructor of this class.
        /// </summary>
        /// <param name="collection">The list of data objcects to show</param>
        public ListGridViewData(IHmiObjectCollection collection)
            : base(collection,
                   new[] { new UtahDependencies.HmiObjectColumn(columnNameId, columnNameId),
                           new UtahDependencies.HmiObjectColumn(columnListRangeId, columnListRangeId),
                           new UtahDependencies.HmiObjectColumn(columnCommentId, columnCommentId)},
                   (UtahDependencies.HmiObjectRowHeaderColumn)null, false)
        {
        }

        #region IGridBaseViewData Members

        public UtahGridAdapter.ColumnDescription[] GetColumnDescriptions(int nWidth)
        {
            int cnt = ColumnIdentifiers.Length;
            // Integer division drops the remainder: a width of 301 over three columns gives 100
            // each, leaving one unit unused.
            int avgWidth = nWidth / cnt;
            UtahGridAdapter.ColumnDescription[] retVal = new UtahGridAdapter.ColumnDescription[cnt];
            for (int i = 0; i < cnt; i++)
            {
                // Columns are matched by identifier, not by position, so the descriptions keep the
                // order of ColumnIdentifiers; an identifier matching none of the three leaves its
                // slot null.
                if (ColumnIdentifiers[i] == columnNameId)
                {
                    retVal[i] = new UtahGridAdapter.ColumnDescription(columnNameId, avgWidth);
                }
                else if (ColumnIdentifiers[i] == columnListRangeId)
                {
                    retVal[i] = new UtahGridAdapter.ColumnDescription(columnListRangeId, avgWidth);
                }
                else if (ColumnIdentifiers[i] == columnCommentId)
                {
                    retVal[i] = new UtahGridAdapter.ColumnDescription(columnCommentId, avgWidth);
                }
            }

            return retVal;
        }
        #endregion
    }
}

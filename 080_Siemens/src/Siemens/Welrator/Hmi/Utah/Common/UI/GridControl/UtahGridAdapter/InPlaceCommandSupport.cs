namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter
{
    /// <summary>
    /// The copy, paste and drag support of a list edited in place (e.g. the columns of a table, the
    /// axes of a curve view), whose rows keep the order of a sort column.
    /// </summary>
    public class InPlaceCommandSupport : CopyPasteDragDropSupport
    {
        private readonly string sortColumn;

        public InPlaceCommandSupport(string sortColumn, CopyPasteDragDropSupport reproductionSupport)
            : base(reproductionSupport)
        {
            this.sortColumn = sortColumn;
        }

        /// <summary>The column (property) whose value orders the rows.</summary>
        public string SortColumn
        {
            get { return this.sortColumn; }
        }
    }
}

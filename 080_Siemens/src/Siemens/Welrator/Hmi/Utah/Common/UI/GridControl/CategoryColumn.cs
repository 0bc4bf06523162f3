namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl
{
    /// <summary>
    /// This class represents a column in a Grid widget for category columns.
    /// </summary>
    public class CategoryColumn : Column
    {
        #region Constructors

        /// <summary>
        /// Adds no state of its own; it only gives category columns a distinct type.
        /// </summary>
        public CategoryColumn()
        {
        }

        #endregion		
    }
}

namespace Siemens.Welrator.Safety.Printing.VisualArtifacts
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    // IPrintTable is built from IPrintTable.cs (the fuller copy, with all members of this one).

    /// <summary>
    /// Definition of a column property in a print table
    /// </summary>
    internal struct PrintTableColumnDefinition
    {
        /// <summary>
        /// Title of the column
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Minimum width in millimeters
        /// </summary>
        public int MinWidthInMillimeters { get; set; }

        /// <summary>
        /// Print order index - sorting order of rows is defined by the order of columns from left-to-right
        /// and the print order attribute
        ///
        /// Only columns with a print order of 0 or greater take part in the sorting; the initial value
        /// int.MinValue means that no sorting is taking place for this column
        /// </summary>
        public int PrintOrder { get; set; }

        /// <summary>
        /// Comparer to be used for sorting - if null, the natural sort order is sufficient
        /// </summary>
        public IComparer<string> OrderComparer { get; set; }

        /// <summary>
        /// Unit is always mm at the moment
        /// </summary>
        public string Unit => "mm";

        /// <summary>
        /// Alignment is always left at the moment
        /// </summary>
        public string Alignment => "left";

        /// <summary>
        /// With the default int.MinValue the column does not take part in sorting; pass 0 or more
        /// to sort by it.
        /// </summary>
        public PrintTableColumnDefinition(string title, int minWidthInMillimeters, int printOrder = int.MinValue, IComparer<string> orderComparer = null)
        {
            Title = title;
            MinWidthInMillimeters = minWidthInMillimeters;
            PrintOrder = printOrder;
            OrderComparer = orderComparer;
        }
    }

    /// <summary>
    /// Implementation of a print table
    /// </summary>
    class PrintTable : IPrintTable
    {
        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="title">table title</param>
        /// <param name="columns">column definitions</param>
        public PrintTable(string title, IEnumerable<PrintTableColumnDefinition> columns)
        {
            // The columns are copied, so later changes to the caller's sequence do not affect the
            // table.
            m_Columns = columns.ToList();
            Title = title;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="title">table title</param>
        /// <param name="columns">column definitions</param>
        public PrintTable(string title, params PrintTableColumnDefinition[] columns) : this(title, columns.AsEnumerable())
        {
        }

        #endregion

        #region IPrintTable implementation

        /// <summary>
        /// Table title
        /// </summary>
        public string Title { get; }

        /// <summary>
        /// Returns the column definitions (read-only)
        /// </summary>
        public IEnumerable<PrintTableColumnDefinition> Columns => m_Columns.AsReadOnly();

        /// <summary>
        /// Returns the row data (read-only)
        /// </summary>
        public IEnumerable<string[]> Rows => m_Rows.AsReadOnly();

        /// <summary>
        /// Adds one row to the row data. Each cell belonging to that row must be given a value; if a cell
        /// should be empty simply pass string.Empty
        /// </summary>
        /// <param name="rowData">row data</param>
        public void AddRow(params string[] rowData)
        {
            if (rowData == null)
            {
                throw new ArgumentNullException(nameof(rowData));
            }
            // Rows must match the column count exactly, because sorting and output index cells by
            // column position.
            if (rowData.Length != m_Columns.Count)
            {
                // The length of row must be euqally to the number of columns - use string.Empty for empty cells!
                throw new ArgumentOutOfRangeException(nameof(rowData));
            }
            // The array itself is stored, so later changes to it by the caller show up in the
            // printout.
            m_Rows.Add(rowData);
        }

        #endregion

        #region IPrintArtifact implementation

        /// <summary>
        /// Interface method
        /// </summary>
        public void Visit<T>(IPrintVisitor<T> visitor, T data)
        {
            visitor.Accept(this, data);
        }

        #endregion

        #region Data members

        private readonly List<PrintTableColumnDefinition> m_Columns;
        private readonly List<string[]> m_Rows = new List<string[]>();

        #endregion
    }

}

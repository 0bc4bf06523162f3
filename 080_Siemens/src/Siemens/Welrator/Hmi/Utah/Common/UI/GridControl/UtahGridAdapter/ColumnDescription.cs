using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using System;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter
{
	/// <summary>
	/// Describes a Column
	/// </summary>
	[UtahSerializable]
    public class ColumnDescription
	{
		#region fields
		private bool sortable = true;
		/// <summary>
		/// The sort conditions start empty, but the constructors with conditions store whatever
		/// they are passed, including null. Readers must therefore handle both empty and null.
		/// </summary>
		private string sortConditionAsc = "";
		private string sortConditionDesc = "";
		/// <summary>
		/// Without an explicit order this holds the enum's zero value.
		/// </summary>
		private Column.ColumnSortOrder sortOrder;
		private bool hideable = true;
		private bool hidden = false;
		private string propertyName;
		/// <summary>
		/// A width of -1 marks a description whose width was never given. Only the parameterless
		/// and copy constructors keep it.
		/// </summary>
		private int width = -1;
		private bool leftPinned = false;
		// optional column group identifier for this column
		// if not set the column will be displayed as an ordinary column
		private string columnGroupIdentifier = null;

		/// <summary>
		/// The painter and editor are never persisted. After XML deserialization through the
		/// default constructor, both fields are back to the shared defaults, so custom ones must be
		/// assigned again.
		/// </summary>
		[NonSerialized]
		[System.Xml.Serialization.XmlIgnore]
		private CellPainter cellPainter = DefaultCellPainter;
		[NonSerialized]
		[System.Xml.Serialization.XmlIgnore]
		private CellEditor cellEditor = DefaultCellEditor;
        #endregion
        /// <summary>
        /// Every description created without an explicit painter or editor references these same
        /// two instances. Changing state on one of them affects all such columns unless they were
        /// copied.
        /// </summary>
        static public readonly CellPainter DefaultCellPainter = new UITypeCellPainter(null);
		static public readonly CellEditor DefaultCellEditor = new UITypeCellEditor(null);

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="desc">the ColumnDescription instance to be copied</param>
		public ColumnDescription(ColumnDescription desc)
		{
			// A null source leaves every field at its initializer default: sortable, hideable, not
			// hidden, width -1, and the shared default painter and editor.
			if (desc != null)
			{
				// Cloning gives the copy its own painter and editor instances, so later changes to
				// one description's painter or editor don't affect the other. If the source's
				// painter or editor is null, this throws a NullReferenceException.
				cellEditor = (CellEditor)desc.cellEditor.Clone();
				cellPainter = (CellPainter)desc.cellPainter.Clone();
				this.hideable = desc.hideable;
				this.hidden = desc.hidden;
				this.leftPinned = desc.leftPinned;
				this.propertyName = desc.propertyName;
				this.sortable = desc.sortable;
				this.sortConditionAsc = desc.sortConditionAsc;
				this.sortConditionDesc = desc.sortConditionDesc;
				this.sortOrder = desc.sortOrder;
				this.width = desc.width;
				// A null group identifier is copied as is and keeps the column ungrouped.
				this.columnGroupIdentifier = desc.columnGroupIdentifier;
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="propertyName">the dotted name of property the column represents</param>
		/// <param name="width">width</param>
		public ColumnDescription(string propertyName, int width)
		{
			this.propertyName = propertyName;
			this.width = width;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="propertyName">the dotted name of property the column represents</param>
		/// <param name="width">width</param>
		/// <param name="leftPinned">whether the column is pinned to the left side</param>
		public ColumnDescription(string propertyName, int width, bool leftPinned):this(propertyName, width)
		{
			this.leftPinned = leftPinned;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="propertyName">the dotted name of property the column represents</param>
		/// <param name="width">width</param>
		/// <param name="leftPinned">whether the column is pinned to the left side</param>
		/// <param name="hidden">whether the column is hidden</param>
		public ColumnDescription(string propertyName, int width, bool leftPinned, bool hidden)
			: this(propertyName, width, leftPinned)
		{
			this.hidden = hidden;
		}
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="propertyName">the dotted name of property the column represents</param>
		/// <param name="width">width</param>
		/// <param name="leftPinned">whether the column is pinned to the left side</param>
		/// <param name="sortOrder">the sort order of the column</param>
		/// <param name="sortConditionAsc">if the SortOrder is Column.ColumnSortOrder.CONDITIONAL_ASCENDING then this condition will be used to sort; can be null</param>
		/// <param name="sortConditionDesc">if the SortOrder is Column.ColumnSortOrder.CONDITIONAL_DESCENDING then this condition will be used to sort; can be null</param>
		public ColumnDescription(string propertyName, int width, bool leftPinned, Column.ColumnSortOrder sortOrder, string sortConditionAsc, string sortConditionDesc)
			: this(propertyName, width, leftPinned)
		{
			// The conditions are only consulted for the conditional ascending or descending
			// orders. For other orders they are stored but unused.
			this.sortOrder = sortOrder;
			this.sortConditionAsc = sortConditionAsc;
			this.sortConditionDesc = sortConditionDesc;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="propertyName">the dotted name of property the column represents</param>
		/// <param name="width">width</param>
		/// <param name="leftPinned">whether the column is pinned to the left side</param>
		/// <param name="sortOrder">the sort order of the column</param>
		/// <param name="sortConditionAsc">if the SortOrder is Column.ColumnSortOrder.CONDITIONAL_ASCENDING then this condition will be used to sort; can be null</param>
		/// <param name="sortConditionDesc">if the SortOrder is Column.ColumnSortOrder.CONDITIONAL_DESCENDING then this condition will be used to sort; can be null</param>
		/// <param name="columnGroupIdent">the group identifier of this column</param>
		public ColumnDescription(string propertyName, int width, bool leftPinned, Column.ColumnSortOrder sortOrder, string sortConditionAsc, string sortConditionDesc, string columnGroupIdent)
			: this(propertyName, width, leftPinned, sortOrder, sortConditionAsc, sortConditionDesc)
		{
			// A null identifier leaves the column displayed as an ordinary column.
			this.columnGroupIdentifier = columnGroupIdent;
		}

		/// <summary>
		/// Constructor mostly used when adding a column after the BuilderRow has been created.
		/// </summary>
		/// <param name="propertyName">the dotted name of property the column represents</param>
		/// <param name="cellPainter">the CellPainter</param>
		/// <param name="cellEditor">the CellEditor</param>
		/// <param name="width">width</param>
		/// <param name="leftPinned">whether the column is pinned to the left side</param>
		public ColumnDescription(string propertyName, CellPainter cellPainter, CellEditor cellEditor, int width, bool leftPinned)
			: this(propertyName, width, leftPinned)
		{
			// Both values are stored as given. Passing null replaces the shared default rather
			// than falling back to it.
			this.cellPainter = cellPainter;
			this.cellEditor = cellEditor;
		}

		/// <summary>
		/// Default constructor
		/// </summary>
		public ColumnDescription()
		{
		}

		/// <summary>
		/// Sets or gets the CellEditor to be used for cell in this column.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public CellEditor CellEditor{ 
			get{ 
				return cellEditor; 
			}
            // No null check is made here, and a null editor makes the copy constructor throw.
            set {
				cellEditor = value; 
			} 
		}

		/// <summary>
		/// Sets or gets the CellPainter to be used for cell in this column.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public CellPainter CellPainter{
			get{
				return cellPainter; 
			} 
			// No null check is made here, and a null painter makes the copy constructor throw.
			set
			{
				cellPainter = value;
			}
		}

		/// <summary>
		/// Sets or gets whether the column is sortable.
		/// </summary>
		public bool Sortable{
			get{
				return sortable; 
			} set{
				sortable	= value; 
			} 
		}
		/// <summary>
		/// Sets or gets the property name used when doing a conditional sorting.
		/// </summary>
		public string SortConditionAsc{
			get{
				return sortConditionAsc; 
			} set{
				sortConditionAsc = value; 
			}
		}
		/// <summary>
		/// Sets or gets the property name used when doing a reverse conditional sorting.
		/// </summary>
		public string SortConditionDesc{
			get{
				return sortConditionDesc; 
			} set{
				sortConditionDesc	= value; 
			}
		}
		/// <summary>
		/// Sets or gets the SortOrder
		/// </summary>
		public Column.ColumnSortOrder SortOrder{ 
			get{
				return sortOrder; 
			} set{
				sortOrder = value; 
			} 
		}
		/// <summary>
		/// Sets or gets whether the column is hideable
		/// </summary>
		public bool Hideable{
			get{
				return hideable; 
			} set{
				hideable = value; 
			} 
		}
		/// <summary>
		/// Sets or gets whether the column is hidden
		/// </summary>
		public bool Hidden{
			get{
				return hidden; 
			} set{
				hidden = value; 
			} 
		}
		/// <summary>
		/// Sets or gets the property name of the column.
		/// </summary>
		public string PropertyName
		{
			get{
				return propertyName; 
			} set{
				propertyName = value; 
			} 
		}
		/// <summary>
		/// Sets or gets the column width
		/// </summary>
		public int Width{
			get{
				return width; 
			} set{
				width = value; 
			} 
		}

		/// <summary>
		/// Sets or gets whether the column is left pinned
		/// </summary>
		public bool LeftPinned{
			get{
				return leftPinned; 
			} set{
				leftPinned = value; 
			} 
		}
		/// <summary>
		/// Sets or gets column group identifier for the column.
		/// </summary>
		public string ColumnGroupIdentifier{
			get{
				return columnGroupIdentifier; 
			} set{
				 columnGroupIdentifier = value; 
			}
		}
	}
}

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding
{
	/// <summary>
	/// An area of a grid: its columns and either a list of rows or a run of rows from a starting
	/// row. The markers below stand for all rows or columns and for special rows; they are
	/// compared by reference.
	/// </summary>
	public class AreaDescription
	{
		public static readonly string[] AllColumns = new string[0];
		public static readonly object[] AllRows = new object[0];
		public static readonly object DefaultRow = new Marker("DefaultRow");
		public static readonly object TopRow = new Marker("TopRow");
		public static readonly object BottomRow = new Marker("BottomRow");
		public static readonly object ContentRegion = new Marker("ContentRegion");

		public AreaDescription(string[] columnIdentifiers, object[] rowIdentifiers)
		{
			this.ColumnIdentifiers = columnIdentifiers;
			this.RowIdentifiers = rowIdentifiers;
		}

		/// <summary>The starting row and the rows after it (before it where negative).</summary>
		public AreaDescription(string[] columnIdentifiers, object startingRowIdentifier, int numOfRows)
		{
			this.ColumnIdentifiers = columnIdentifiers;
			this.StartingRowIdentifier = startingRowIdentifier;
			this.NumOfRows = numOfRows;
		}

		public AreaDescription(AreaDescription other)
		{
			this.ColumnIdentifiers = other.ColumnIdentifiers;
			this.RowIdentifiers = other.RowIdentifiers;
			this.StartingRowIdentifier = other.StartingRowIdentifier;
			this.NumOfRows = other.NumOfRows;
		}

		public string[] ColumnIdentifiers { get; set; }

		public object[] RowIdentifiers { get; set; }

		/// <summary>The rows of the area with their positions in it.</summary>
		public System.Collections.Hashtable SelectedRowsHash
		{
			get
			{
				System.Collections.Hashtable rows = new System.Collections.Hashtable();
				for (int i = 0; this.RowIdentifiers != null && i < this.RowIdentifiers.Length; i++)
				{
					rows[this.RowIdentifiers[i]] = i;
				}
				return rows;
			}
		}

		/// <summary>Whether the area lists the row.</summary>
		public bool ContainsRowIdentifier(object rowIdentifier)
		{
			return this.RowIdentifiers != null && System.Array.IndexOf(this.RowIdentifiers, rowIdentifier) >= 0;
		}

		/// <summary>Takes the row out of the area's rows.</summary>
		public void DeleteRowIdentifier(object rowIdentifier)
		{
			if (this.ContainsRowIdentifier(rowIdentifier))
			{
				System.Collections.ArrayList rows = new System.Collections.ArrayList(this.RowIdentifiers);
				rows.Remove(rowIdentifier);
				this.RowIdentifiers = rows.ToArray();
			}
		}

		public object StartingRowIdentifier { get; set; }

		public int NumOfRows { get; set; }

		private sealed class Marker
		{
			private readonly string name;

			public Marker(string name)
			{
				this.name = name;
			}

			public override string ToString()
			{
				return this.name;
			}
		}
	}
}

using System;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding
{
	/// <summary>
	/// Rows, columns or cell contents of a grid's data changed: what kind of change, how many
	/// elements (negative for removed ones) and their identifiers.
	/// </summary>
	public class MatrixChangeEventArgs : EventArgs
	{
		public enum MatrixChangeType
		{
			Change,
			Changed,
			Update,
			Reset,
			Row,
			Rows,
			RowsDeleted,
			Column,
			Contents,
			CellContentChange,
			DimensionChange,
			Values
		}

		public MatrixChangeType EventType { get; set; }

		public int NumOfElements { get; set; }

		public object[] Identifiers { get; set; }
	}
}

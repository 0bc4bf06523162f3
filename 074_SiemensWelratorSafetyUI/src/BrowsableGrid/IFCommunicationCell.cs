namespace Siemens.Welrator.Safety.UI.BrowsableGrid
{
	/// <summary>
	/// Represents a cell in the browsable grid.
	/// </summary>
	internal interface IFCommunicationCell
	{
		/// <summary>
		/// Gets a value indicating whether this instance is selected.
		/// </summary>
		bool IsSelected { get; }

		/// <summary>
		/// Gets the row of the cell.
		/// </summary>
		IFCommunicationBrowsable Row { get; }
		/// <summary>
		/// Gets name of the column of the cell.
		/// </summary>
		string Column { get; }
		/// <summary>
		/// Gets text of the cell.
		/// </summary>
		string Text { get; }
		/// <summary>
		/// Gets a value indicating whether this instance is read only.
		/// </summary>
		bool IsReadOnly { get; }
		/// <summary>
		/// Sets the value.
		/// </summary>
		/// <param name="value">The value.</param>
		void SetValue(string value);
	}
}

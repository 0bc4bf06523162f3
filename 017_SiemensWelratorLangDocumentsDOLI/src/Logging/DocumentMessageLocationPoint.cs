namespace Siemens.Welrator.Lang.Documents.DOLInternal.Logging
{
	/// <summary>
	/// Line and column of a point of a document that a log record refers to.
	/// </summary>
	public sealed class DocumentMessageLocationPoint
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentMessageLocationPoint"/> class.
		/// </summary>
		/// <param name="line">The line.</param>
		/// <param name="column">The column.</param>
		public DocumentMessageLocationPoint(int line, int column)
		{
			this.Line = line;
			this.Column = column;
		}

		/// <summary>
		/// Gets the line.
		/// </summary>
		public int Line { get; }

		/// <summary>
		/// Gets the column.
		/// </summary>
		public int Column { get; }
	}
}

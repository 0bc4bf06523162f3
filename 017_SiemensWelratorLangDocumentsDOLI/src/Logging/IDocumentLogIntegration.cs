namespace Siemens.Welrator.Lang.Documents.DOLInternal.Logging
{
	/// <summary>
	/// Takes the log records of the document service into a log.
	/// </summary>
	public interface IDocumentLogIntegration
	{
		/// <summary>
		/// Logs a record.
		/// </summary>
		/// <param name="content">The content of the record.</param>
		void Log(ILogContent content);
	}
}

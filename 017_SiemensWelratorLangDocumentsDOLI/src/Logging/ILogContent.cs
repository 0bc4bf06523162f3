namespace Siemens.Welrator.Lang.Documents.DOLInternal.Logging
{
	/// <summary>
	/// Content of a log record of the document service. The kinds of records are the interfaces
	/// derived from it, such as <see cref="IDocumentLogContent"/>.
	/// </summary>
	public interface ILogContent
	{
	}
}

namespace Siemens.Welrator.Lang.Documents.DOLInternal.Logging
{
	/// <summary>
	/// Defines the content of a plc structure log record.
	/// </summary>
	public interface IDocumentServiceLogContent : IDocumentLogContent
	{
		/// <summary>
		/// Gets the type of the structuring log record.
		/// </summary>
		DocumentServiceError Code { get; }
	}
}

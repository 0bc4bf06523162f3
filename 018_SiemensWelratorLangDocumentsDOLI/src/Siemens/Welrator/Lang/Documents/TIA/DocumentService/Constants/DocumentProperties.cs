namespace Siemens.Welrator.Lang.Documents.TIA.DocumentService.Constants
{
	/// <summary>
	/// Names of document properties.
	/// </summary>
	public static class DocumentProperties
	{
		/// <summary>
		/// Name of the property holding the compare relevant path of a document.
		/// </summary>
		public const string CompareRelevantPathProperty = "Siemens.Simatic.Lang.Documents.SplDocument.CompareRelevantPath";
	}
}

namespace Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Scope
{
	/// <summary>
	/// The scope of the <see cref="DOLInternal.DocumentService.SplDocument">SPL documents</see> a document service
	/// created by <see cref="ISplDocumentServiceTiaFactory" /> covers; <see cref="SplDocumentScope" /> creates them.
	/// Scopes are equal when they cover the same documents, so they can serve as keys.
	/// </summary>
	public interface ISplDocumentScope
	{
	}
}

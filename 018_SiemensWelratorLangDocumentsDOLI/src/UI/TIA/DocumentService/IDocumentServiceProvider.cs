using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.UI.TIA.DocumentService
{
	/// <summary>
	/// Describes a factory that provides an instance of <see cref="ISplDocumentService"/>.
	/// </summary>
	public interface IDocumentServiceProvider
	{
		/// <summary>
		/// Provides the document service for a PLC unit.
		/// </summary>
		/// <param name="unit">The PLC unit.</param>
		/// <returns>The document service for the provided unit or <c>null</c>, if this PLC unit is not supported.</returns>
		ISplDocumentService GetOrCreateSplDocumentService(ICoreObject unit);
	}
}

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Handles
{
	/// <summary>
	/// Supplies <see cref="IPropertyAdapter"/>s for <see cref="SplDocumentId"/>s.
	/// </summary>
	[DlcServiceId("Siemens.Simatic.Lang.Documents.DOL.TIA.DocumentService.Handles.SplDocumentHandlePropertyAdapterService")]
	public interface ISplDocumentHandlePropertyAdapterService
	{
		/// <summary>
		/// Gets the property adapter.
		/// </summary>
		/// <param name="PropertyAdapterName">Name of the property adapter.</param>
		/// <param name="documentId">The unique id containing the document name, path and handle.</param>
		/// <returns>The property adapter.</returns>
		IPropertyAdapter GetPropertyAdapter(string PropertyAdapterName, SplDocumentId documentId);
	}
}

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.Library;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Handles
{
	/// <summary>
	/// Provides access to the Library support for the <see cref="ISplDocument"/>s.
	/// </summary>
	[DlcServiceId("Siemens.Simatic.Lang.Documents.DOL.TIA.DocumentService.Handles.SplDocumentHandleLibraryService")]
	public interface ISplDocumentHandleLibraryService
	{
		/// <summary>
		/// Maps the <see cref="IPropertyAdapter"/> of a document to a <see cref="IByCopyVersionObject"/>.
		/// </summary>
		/// <param name="propertyAdapter">The documents <see cref="IPropertyAdapter"/>.</param>
		/// <returns>The <see cref="IByCopyVersionObject"/> that belongs to the document.</returns>
		IByCopyVersionObject GetByCopyVersionObjectFromPropertyAdapter(IPropertyAdapter propertyAdapter);

		/// <summary>
		/// Maps the <see cref="IPropertyAdapter"/> of a document to a <see cref="IByCopyInstanceObject"/>.
		/// </summary>
		/// <param name="propertyAdapter">The documents <see cref="IPropertyAdapter"/>.</param>
		/// <returns>The <see cref="IByCopyInstanceObject"/> that belongs to the document.</returns>
		IByCopyInstanceObject GetByCopyInstanceObjectFromPropertyAdapter(IPropertyAdapter propertyAdapter);

	}
}

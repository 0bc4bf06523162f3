using Siemens.Automation.SearchReplace.BL;
using IDocument = global::Siemens.Welrator.Lang.Documents.DOLExternal.IDocument;

namespace Siemens.Welrator.Safety.Editors.GlobalSearch.Interface
{
    internal interface ISafetySearchDocumentWrapper
    {
        /// <summary>
        /// Produces the search document for the wrapped safety object.
        /// </summary>
        IDocument Build();
    }
}

/*
 * Wraps a search document; Build produces the resulting IDocument.
 */
using Siemens.Automation.SearchReplace.BL;

namespace Siemens.Welrator.Safety.Editors.GlobalSearch.Interface
{
    internal interface ISafetySearchDocumentWrapper
    {
        IDocument Build();
    }
}

// Stands in for the host framework's global search: the document a BrowsableDocumentBuilder builds (the browsable and
// its fields).
namespace Siemens.Automation.SearchReplace.Util.BL.DocumentCreation
{
    using System.Collections.Generic;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.SearchReplace.BL;

    internal sealed class BrowsableDocument : IDocument
    {
        public BrowsableDocument(IBrowsable browsable, IReadOnlyList<IField> fields)
        {
            Browsable = browsable;
            Fields = fields;
        }

        public IBrowsable Browsable { get; }

        public IReadOnlyList<IField> Fields { get; }
    }
}

using System.Collections.Generic;
using System.Globalization;
using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;
using Siemens.Welrator.Lang.Documents.DOLInternal;

namespace Siemens.Welrator.Lang.Documents.DOL
{
    /// <summary>
    /// A pragma of a document as the import judged it: the pragma read, whether its value is wrong for it (a semantic
    /// warning), the block attribute name and value it stands for, and its texts by culture where it carries texts.
    /// </summary>
    internal class BlockDocumentPragma : IBlockDocumentPragma
    {
        public BlockDocumentPragma(DocumentPragma documentPragma, bool hasSemanticWarning, string blockAttributeName, string blockAttributeValue)
        {
            DocumentPragma = documentPragma;
            HasSemanticWarning = hasSemanticWarning;
            BlockAttributeName = blockAttributeName;
            BlockAttributeValue = blockAttributeValue;
            CultureInfos = new Dictionary<CultureInfo, string>();
        }

        public DocumentPragma DocumentPragma { get; set; }

        public bool HasSemanticWarning { get; set; }

        public string BlockAttributeName { get; set; }

        public string BlockAttributeValue { get; set; }

        public IDictionary<CultureInfo, string> CultureInfos { get; set; }
    }
}

namespace Siemens.Welrator.Lang.Documents.DOLInternal
{
    using System.Collections.Generic;
    using System.Globalization;
    using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;

    internal interface IBlockDocumentPragma
    {
        DocumentPragma DocumentPragma { get; set; }

        bool HasSemanticWarning { get; set; }

        string BlockAttributeName { get; set; }

        string BlockAttributeValue { get; set; }

        /// <summary>
        /// The dictionary is keyed by CultureInfo, so each culture holds at most one text.
        /// </summary>
        IDictionary<CultureInfo, string> CultureInfos { get; set; }
    }
}

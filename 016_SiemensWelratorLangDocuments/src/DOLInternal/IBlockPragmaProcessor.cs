namespace Siemens.Welrator.Lang.Documents.DOLInternal
{
    using System.Collections.Generic;

    using Siemens.Automation.Basics;
    using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;
    using Siemens.Welrator.Lang.DBE;

    internal interface IBlockPragmaProcessor
    {
        IEnumerable<IBlockDocumentPragma> FilterValidBlockDocumentPragmas(
            IEnumerable<DocumentPragma> pragmasToImport,
            MultiLingualTexts multiLingualText,
            string resourceFilePath);

        bool ValidateForDuplicatePragmas(IEnumerable<IBlockDocumentPragma> blockDocumentPragmas);

        /// <summary>
        /// Takes an IList while the filter returns IEnumerable, so filtered results must be
        /// materialized before they are passed here; the flag says whether the target is a safety
        /// PLC.
        /// </summary>
        NameObjectCollection GetBlockAttributesFromPragmas(IList<IBlockDocumentPragma> pragmasToImport, bool isSafetyPlc);
    }
}

namespace Siemens.Welrator.Lang.Documents.DOLInternal
{
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;

    internal interface IMemberPragmaValidator
    {
        IEnumerable<IBlockDocumentPragma> ValidateMemberPragmas(IEnumerable<DocumentPragma> pragmasToImport);

        bool ValidateForDuplicatePragmas(IEnumerable<IBlockDocumentPragma> blockDocumentPragmas);
    }
}

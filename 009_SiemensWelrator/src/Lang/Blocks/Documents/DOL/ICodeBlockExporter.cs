/*
 * Exports a code block into a single exported data object.
 */
namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    internal interface ICodeBlockExporter
    {
        CodeBlockExportedData Export();
    }
}

/*
 * An immutable pair that carries an exported block's source text and its resource text from the
 * exporter to the document provider.
 */
namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    internal class CodeBlockExportedData
    {
        internal string BlockText { get;  }

        internal string ResourceText { get;  }

        internal CodeBlockExportedData(string blockText, string resourceText)
        {
            BlockText = blockText;
            ResourceText = resourceText;
        }
    }
}

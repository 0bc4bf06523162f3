/*
 * Init takes a path and returns a bool, with parser errors in an out list.
 * GetBlocksAndNamespaceForDocuments then yields IBlockInformation items, using the given
 * multilingual texts and reporting into the message collector.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.DbeImport;
using Siemens.Welrator.Lang.DBE;

namespace Siemens.Welrator.Lang.Blocks.Importer.DOLInternal
{
    public interface ISyntaxTreeReader
    {
        bool Init(string path, out List<DocumentMessage> parserErrorMessages);

        IList<IBlockInformation> GetBlocksAndNamespaceForDocuments(MultiLingualTexts multiLingualText, IDocumentMessageCollector messageCollector);
    }
}

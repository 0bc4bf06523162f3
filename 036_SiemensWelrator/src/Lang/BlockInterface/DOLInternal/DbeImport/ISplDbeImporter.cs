/*
 * Imports one IBlockInformation into an IIECPLObject, as IDbeImporter does, but also hands back
 * compile errors through an out ICompileMessageCollection. It takes an IDocumentMessageCollector
 * whose four message categories are filled alongside the bool result.
 */
using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.DOLInternal.DbeImport
{
    public interface ISplDbeImporter
    {
        bool ImportBlock(IIECPLObject block, IBlockInformation blockInformation, out ICompileMessageCollection errors, IDocumentMessageCollector documentMessageCollector);
    }
}

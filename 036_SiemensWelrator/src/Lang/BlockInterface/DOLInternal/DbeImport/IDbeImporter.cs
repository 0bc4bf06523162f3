/*
 * Imports one IBlockInformation into an existing IIECPLObject block and reports the outcome only
 * as a bool.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockInterface.DOLInternal.DbeImport
{
    public interface IDbeImporter
    {
        bool ImportAXBlock(IIECPLObject block, IBlockInformation blockInformation);
    }
}

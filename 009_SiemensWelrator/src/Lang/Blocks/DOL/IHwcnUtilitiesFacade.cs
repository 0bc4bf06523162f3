/*
 * Declares hardware configuration helpers. One reads IO system carrier data for a block into out
 * values and a caller-supplied pip list, and the others convert pip lists to and from a core blob.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Blocks.DOL
{
    public interface IHwcnUtilitiesFacade
    {
        bool GetIoSystemCarrierData(IBlock block, out string name, out uint number, out uint ioSystemNumber, List<uint> pipList);
    }

    public interface IPipUtilities
    {
        List<uint> GetPipListFromBinaryBlob(CoreBlob binaryBlob);
        CoreBlob InitializeBinaryBlobFromPipList(List<uint> pipList);
    }
}

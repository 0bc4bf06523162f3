/*
 * PreserveOBData captures data from an existing code block as an IPreservedOBData, whose
 * ApplyExistingDataToNewPlusOB later applies it to a newly created block.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.DOLInternal.Plus.OB
{
    internal interface IOBEventManagerImportSupport
    {
        IPreservedOBData PreserveOBData(IPlusCodeBlock obInstance);
    }

    internal interface IPreservedOBData
    {
        void ApplyExistingDataToNewPlusOB(IPlusCodeBlock createdOB);

        string OBTypeName { get; }
    }
}

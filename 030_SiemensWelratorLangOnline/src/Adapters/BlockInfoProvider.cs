/*
 * Decides whether an offline block is supported by looking up the block's IECPL object and asking
 * that object, passing the recalculate flag through unchanged.
 */
#nullable enable
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.Online.Adapters;

internal class BlockInfoProvider : IBlockInfoProvider
{
    public bool IsSupported(ISoftwareBlock offlineBlock, bool recalculateSupportState)
    {
        var coreObject = offlineBlock.ToCoreObject();
        var iecplObject = IecplUtilitiesFacade.Instance.GetIECPLObject(coreObject);
        // A block with no IECPL object counts as unsupported.
        return iecplObject != null && iecplObject.IsSupported(recalculateSupportState);
    }
}

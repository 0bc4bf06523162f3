using System.Collections.Generic;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
    /// <summary>
    /// An entity provider whose writing to a target can leave actions to run later: they are added
    /// to the list handed in, and the result tells whether there was data.
    /// </summary>
    public interface VelvoTroEntityProviderDeferred<T>
    {
        bool WriteDestinationData(VelvoTroEntityInfo plcEntity, T target, IList<IDeferredAction> deferredActions);
    }
}

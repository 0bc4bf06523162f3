/*
 * Declares a provider that builds, for a software unit, a lookup from BlockClass to an int-keyed
 * map of IIECPLObject, and then derives from that same lookup a count per string key as
 * GetOBCardinality.
 */
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    public interface IBlockInformationProvider
    {
        Dictionary<BlockClass, Dictionary<int, IIECPLObject>> GetBlockNumberInfo(ISplSwUnit unit, IIecplFacade iecplFacade);
        Dictionary<string, int> GetOBCardinality(Dictionary<BlockClass, Dictionary<int, IIECPLObject>> blockNumberInfo);
    }
}

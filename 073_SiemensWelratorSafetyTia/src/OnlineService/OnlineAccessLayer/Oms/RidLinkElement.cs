/*
 * Immutable pair of source and target RIDs, set once in the constructor; ProgramInfoConverter
 * builds one for each stored RID link.
 */
using System;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms;

[Serializable]
public class RidLinkElement : IRidLinkElement
{
    public RidLinkElement(uint sourceRid, uint targetRid)
    {
        SourceRid = sourceRid;
        TargetRid = targetRid;
    }

    public uint SourceRid { get; }

    public uint TargetRid { get; }
}

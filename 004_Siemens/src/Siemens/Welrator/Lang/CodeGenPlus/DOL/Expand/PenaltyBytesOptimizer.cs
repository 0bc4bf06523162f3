using System;
using Siemens.Welrator.Lang.Types.DOLInternal.RuntimeId;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// Keys the penalty bytes of a mapping id: an array id and the id of its element type
    /// count as one mapping.
    /// </summary>
    internal static class PenaltyBytesOptimizer
    {
        internal static UInt32 getArraybitUnmaskedMapId(UInt32 mapId)
        {
            RId rid = new RId(mapId);
            if (rid.IsValid && rid.Modifier == RidModifier.Array)
            {
                RId? elementRid = rid.GetRIdOfArrayElementType();
                if (elementRid.HasValue)
                {
                    return elementRid.Value;
                }
            }
            return mapId;
        }
    }
}

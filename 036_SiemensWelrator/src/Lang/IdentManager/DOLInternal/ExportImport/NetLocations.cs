/*
 * Holds a network id and a sequence of integer ids, neither checked. ToString puts the net id and
 * the comma-joined ids inside parentheses.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.ExportImport
{
    public class NetLocations
    {
        public int NetId { get; }
        public IEnumerable<int> UIds { get; }

        public NetLocations(int netId, IEnumerable<int> uIds)
        {
            NetId = netId;
            UIds = uIds;
        }

        public override string ToString()
        {
            return $"({NetId}, {UIds.Join(",")})";
        }
    }
}

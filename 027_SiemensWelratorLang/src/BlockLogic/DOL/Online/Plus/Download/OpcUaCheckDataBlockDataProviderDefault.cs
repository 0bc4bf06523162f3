/*
 * Fallback answers for a data block that is not added or whose offline object could not be
 * resolved: accessible, with no server method and no interface members. An added block backed by
 * this provider never on its own makes OpcUaChecker require a restart.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    internal class OpcUaCheckDataBlockDataProviderDefault : IOpcUaCheckDataBlockDataProvider
    {
        public OpcUaCheckDataBlockDataProviderDefault()
        {
            AccessibleFromOpcUa = true;
            HasOpcUaMethod = false;
            InterfaceMembers = new List<OpcUaCheckInterfaceMemberData>();
        }

        public bool AccessibleFromOpcUa { get; }

        public bool HasOpcUaMethod { get; }

        public IEnumerable<OpcUaCheckInterfaceMemberData> InterfaceMembers { get; }
    }
}

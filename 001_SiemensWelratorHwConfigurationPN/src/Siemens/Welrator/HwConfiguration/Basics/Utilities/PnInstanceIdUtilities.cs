using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>
    /// The instance of a PROFINET device, part of its AR object UUID: an interface's "PnObjectUUIDLocalIndex"
    /// (1 when it has none); a slave behind an IE/PB link takes its PROFIBUS address so each slave differs.
    /// </summary>
    public static class PnInstanceIdUtilities
    {
        private const string c_LocalIndex = "PnObjectUUIDLocalIndex";
        private const ushort c_DefaultInstance = 1;

        public static ushort GetInstanceIdForRemoteIoDevice(this IConfigBase interfaceSubmodule) => LocalIndex(interfaceSubmodule);

        public static ushort GetInstanceIdForIntegratedIDevice(this IConfigBase interfaceSubmodule) => LocalIndex(interfaceSubmodule);

        public static ushort GetInstanceIdForDxDevice() => c_DefaultInstance;

        public static ushort GetInstanceIdForIePbLinkMaster() => c_DefaultInstance;

        /// <summary>The instance of a slave behind an IE/PB link: the PROFIBUS address of its node (the default instance without one).</summary>
        public static ushort GetInstanceIdForIePbLinkSlave(IConfigBase slaveNode)
        {
            int address = slaveNode == null ? -1 : slaveNode.AttributeAccess.GetAnyAttribute("Address", new AttributeAccessCode(), -1);
            return address > 0 ? (ushort)address : c_DefaultInstance;
        }

        public static ushort GetObjectUuidLocalIndexForGsdmlExport(IConfigBase interfaceSubmodule) => LocalIndex(interfaceSubmodule);

        private static ushort LocalIndex(IConfigBase interfaceSubmodule)
        {
            int index = interfaceSubmodule == null ? c_DefaultInstance : interfaceSubmodule.AttributeAccess.GetAnyAttribute(c_LocalIndex, new AttributeAccessCode(), (int)c_DefaultInstance);
            return index > 0 && index <= ushort.MaxValue ? (ushort)index : c_DefaultInstance;
        }
    }
}

/*
 * Lets callers write the device item type checks as extension methods on an IConfigBase or
 * ICoreObject, forwarding each call unchanged to the static check of the same name. All except
 * IsOpcServer go to DeviceItemType. Several checks have forms for both object kinds, so the same
 * call reads alike on either.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>The device item type checks of <see cref="DeviceItemType"/> in the form callers call them on the object.</summary>
    public static class DeviceItemTypeExtensions
    {
        public static bool IsModule(this IConfigBase o) => DeviceItemType.IsModule(o);

        public static bool IsModule(this ICoreObject o) => DeviceItemType.IsModule(o);

        public static bool IsSubModule(this IConfigBase o) => DeviceItemType.IsSubModule(o);

        public static bool IsSubModule(this ICoreObject o) => DeviceItemType.IsSubModule(o);

        public static bool IsCp(this ICoreObject o) => DeviceItemType.IsCp(o);

        public static bool IsCp(this IConfigBase o) => DeviceItemType.IsCp(o);

        /// <summary>
        /// IsCpu, IsVirtualSlave, IsVirtual and IsMaster exist only for IConfigBase, so an
        /// ICoreObject offers no such extension.
        /// </summary>
        public static bool IsCpu(this IConfigBase o) => DeviceItemType.IsCpu(o);

        /// <summary>
        /// The one check forwarded to Subtype rather than DeviceItemType, and it has no ICoreObject
        /// form.
        /// </summary>
        public static bool IsOpcServer(this IConfigBase o) => Subtype.IsOpcServer(o);

        public static bool IsHeadmodule(this IConfigBase o) => DeviceItemType.IsHeadmodule(o);

        public static bool IsHeadmodule(this ICoreObject o) => DeviceItemType.IsHeadmodule(o);

        public static bool IsVirtualSlave(this IConfigBase o) => DeviceItemType.IsVirtualSlave(o);

        public static bool IsInterfaceSubmodule(this IConfigBase o) => DeviceItemType.IsInterfaceSubmodule(o);

        public static bool IsInterfaceSubmodule(this ICoreObject o) => DeviceItemType.IsInterfaceSubmodule(o);

        public static bool IsPort(this IConfigBase o) => DeviceItemType.IsPort(o);

        public static bool IsPort(this ICoreObject o) => DeviceItemType.IsPort(o);

        public static bool IsVirtual(this IConfigBase o) => DeviceItemType.IsVirtual(o);

        public static bool IsMaster(this IConfigBase o) => DeviceItemType.IsMaster(o);
    }
}

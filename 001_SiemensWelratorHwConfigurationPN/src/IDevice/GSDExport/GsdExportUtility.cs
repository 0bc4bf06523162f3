/*
 * Reads PROFINET timing attributes and an export flag from an interface submodule for the GSD
 * export. One helper derives the minimum device interval from two attributes, another tests
 * whether a send clock reaches an interval using the largest supported reduction ratio, and a
 * third reads whether GSD export is marked unsupported.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport
{
    internal static class GsdExportUtility
    {
        /// <summary>
        /// The interval is the larger of the two factors; for example, a frame interval factor of
        /// 64 and a send clock factor of 32 give 64. Missing attributes default to 0 and 32.
        /// </summary>
        public static long GetMinDeviceInterval(IConfigObject interfaceSubmodule)
        {
            var tryGetResult = new AttributeAccessCode();
            // The ushort cast keeps only the low 16 bits of the int attribute.
            long minFrameIntFactor = (ushort)interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnIoMinFrameIntFactor", tryGetResult, 0);

            tryGetResult.Reset();
            long sendClock = interfaceSubmodule.AttributeAccess.GetAnyAttribute<long>("PnIoSendClockFactor", tryGetResult, 32);
            return sendClock > minFrameIntFactor ? sendClock : minFrameIntFactor;
        }

        /// <summary>
        /// A clock of 8 with an interval of 64 and a largest power-of-two ratio of 16 gives 128,
        /// which is at least 64, so it is valid. Clocks 1 to 512 that are powers of two use the
        /// first list and all others use the second.
        /// </summary>
        public static bool IsSendClockValid(long sendClock,
                                            long minDeviceInterval,
                                            IEnumerable<long> suppRRPow2,
                                            IEnumerable<long> suppRRNonPow2)
        {
            if (sendClock >= minDeviceInterval)
            {
                return true;
            }

            // Both lists are read even when only one is needed, so an empty list makes Last throw.
            long rrPow2 = suppRRPow2.OrderBy(rr => rr).Last();
            long rrNonPow2 = suppRRNonPow2.OrderBy(rr => rr).Last();
            long minRR = sendClock is 1 or 2 or 4 or 8 or 16 or 32 or 64 or 128 or 256 or 512 ? rrPow2 : rrNonPow2;

            return minRR * sendClock >= minDeviceInterval;
        }

        public static bool IsGsdExportNotSupported(IConfigBase interfaceSubmodule)
        {
            // When the attribute cannot be read, export counts as supported (false).
            return ((IConfigObject)interfaceSubmodule).AttributeAccess.GetAnyAttribute<bool>("PnIoNotSupportIDeviceGsdmlExport", new AttributeAccessCode(), false);
        }
    }
}

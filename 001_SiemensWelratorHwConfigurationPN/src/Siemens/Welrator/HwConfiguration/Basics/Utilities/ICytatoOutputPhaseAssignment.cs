/*
 * Holds, for one phase, the orange begin and the reserved begin and end, each kept separately for
 * sending (TX) and receiving (RX).
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    public interface ICytatoOutputPhaseAssignment
    {
        int TX_OrangeBegin { get; set; }

        int RX_OrangeBegin { get; set; }

        int Phase { get; set; }

        int TX_ReservedEnd { get; set; }

        int TX_ReservedBegin { get; set; }

        int RX_ReservedEnd { get; set; }

        int RX_ReservedBegin { get; set; }
    }
}

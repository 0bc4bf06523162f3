/*
 * Holds six unsigned period bounds, three for sending (TX) and three for receiving (RX): red
 * begin, red-orange end and orange begin.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    public interface ICytatoOutputBeginEndAssignment
    {
        uint TX_RedPeriodBegin { get; set; }

        uint TX_RedOrangePeriodEnd { get; set; }

        uint TX_OrangePeriodBegin { get; set; }

        uint RX_RedPeriodBegin { get; set; }

        uint RX_RedOrangePeriodEnd { get; set; }

        uint RX_OrangePeriodBegin { get; set; }
    }
}

/*
 * Describes one frame by settable properties: id, length, EtherType, send offset, sync flag,
 * reduction ratio, phase, local flag, receive port and a port list.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    public interface ICytatoOutputFrame
    {
        int FrameID { get; set; }

        int Local { get; set; }

        int RxPort { get; set; }

        uint FrameSendOffset { get; set; }

        int SyncFrame { get; set; }

        int ReductionRatio { get; set; }

        IList<int> Ports { get; }

        int Phase { get; set; }

        /// <summary>
        /// Get-only and int, whereas FrameSendOffset is settable and uint.
        /// </summary>
        int MeaningFrameSendOffset { get; }

        int Length { get; set; }

        int EtherType { get; set; }
    }
}

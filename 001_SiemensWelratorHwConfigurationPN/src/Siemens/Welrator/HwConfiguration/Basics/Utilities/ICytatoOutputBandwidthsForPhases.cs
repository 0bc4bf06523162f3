/*
 * A settable record that pairs a phase number with an input and an output bandwidth.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    public interface ICytatoOutputBandwidthsForPhases
    {
        int InputBandwidth { get; set; }

        int Phase { get; set; }

        int OutputBandwidth { get; set; }
    }
}

/*
 * Extends IOBType with event priority, event buffer and PIP settings, each as a flag, range and
 * default; PIP has several ranges and a read-only flag. TryGetEventPrioritySpecificDefault can
 * give a different default for each block number.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.SwTarget
{
    public interface IOBTypeInternal : IOBType
    {
        bool HasSwEventPriority { get; }
        MinMax EventPriorityRange { get; }
        int EventPriorityDefault { get; }

        bool HasEventBufferRange { get; }
        MinMax EventBufferRange { get; }
        int EventBufferDefault { get; }

        uint PipDefault { get; }
        bool PipSupported { get; }
        bool PipReadOnly { get; }

        IReadOnlyList<MinMax> PipRanges { get; }

        bool TryGetEventPrioritySpecificDefault(int blockNumber, out int value);

        string ObInterfaceTypeDefault { get; }

        bool IsValid { get; }
    }
}

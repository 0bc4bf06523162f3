/*
 * Compares single trace signals field by field and, when both signals carry NVT values, compares
 * those name-value pairs as well. Equals runs SignalCompare over nine properties first and only
 * then NvtSignalCompare. GetHashCode covers the same nine properties and leaves the NVT values
 * out, so equal signals still hash alike.
 */
namespace Siemens.TechTrace.Device.Plc.S71500.Compare
{
    using Siemens.Welrator.Lang.Toolbox.DotNet.Collections;
    using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Trace configuration signal comparer
    /// </summary>
    internal sealed class TraceConfigurationSignalComparer : IEqualityComparer<ITraceConfigurationSignal>
    {
        public bool Equals(ITraceConfigurationSignal signal1, ITraceConfigurationSignal signal2)
        {
            if (ReferenceEquals(signal1, signal2))
            {
                return true;
            }

            if (signal1 is null || signal2 is null)
            {
                return false;
            }

            return this.SignalCompare(signal1, signal2) && this.NvtSignalCompare(signal1, signal2);
        }

        public int GetHashCode(ITraceConfigurationSignal signal)
        {
            if (signal == null)
            {
                throw new ArgumentNullException(nameof(signal));
            }

            // XOR of the nine compared fields. The signal id, bit size and bit offset enter as raw
            // values rather than through GetHashCode, and the cast brings the combined value to
            // int.
            return (int)(signal.SignalId ^ signal.Name.GetHashCode() ^ signal.Comment.GetHashCode() ^ signal.DataType.GetHashCode() ^ signal.DataTypeCode.GetHashCode() ^ signal.Address.GetHashCode() ^ signal.BitSize ^ signal.BitOffset ^ signal.DisplayFormatPreset.GetHashCode());
        }

        private bool SignalCompare(ITraceConfigurationSignal signal1, ITraceConfigurationSignal signal2)
        {
            // All nine properties must match; they are checked left to right, stopping at the
            // first difference.
            bool isEqual = signal1.SignalId.Equals(signal2.SignalId) && signal1.Name.Equals(signal2.Name) && signal1.Comment.Equals(signal2.Comment) && signal1.DataType.Equals(signal2.DataType) && signal1.DataTypeCode.Equals(signal2.DataTypeCode) && signal1.Address.Equals(signal2.Address) && signal1.BitSize.Equals(signal2.BitSize) && signal1.BitOffset.Equals(signal2.BitOffset) && signal1.DisplayFormatPreset.Equals(signal2.DisplayFormatPreset);

            return isEqual;
        }

        private bool NvtSignalCompare(ITraceConfigurationSignal signal1, ITraceConfigurationSignal signal2)
        {
            // If either signal lacks NVT values this check passes, so an NVT signal and a plain
            // signal with the same basic fields count as equal.
            if (signal1 is not ITraceConfigurationSignalNvt nvtSignal1 || signal2 is not ITraceConfigurationSignalNvt nvtSignal2)
            {
                return true;
            }

            // if values are null it is the same as an empty dictionary.
            if (nvtSignal1.NvtValues == null && nvtSignal2.NvtValues == null)
            {
                return true;
            }

            // one of the values is null and the other not.
            if (nvtSignal1.NvtValues == null || nvtSignal2.NvtValues == null)
            {
                return false;
            }

            // Equal counts, plus every key of the first dictionary found in the second with an
            // equal value, mean both hold the same pairs in any order. Example: {a:1, b:2} and
            // {b:2, a:1} are equal, while {a:1} and {a:1, c:3} fail on the count.
            if (nvtSignal1.NvtValues.Count != nvtSignal2.NvtValues.Count)
            {
                return false;
            }

            foreach (var (name, value) in nvtSignal1.NvtValues)
            {
                if (!nvtSignal2.NvtValues.TryGetValue(name, out var value2))
                {
                    return false;
                }

                if (!value.Equals(value2))
                {
                    return false;
                }
            }

            return true;
        }
    }
}

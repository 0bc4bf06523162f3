/*
 * Flags enum whose two members are single bits, so they combine.
 */
using System;

namespace Siemens.Welrator.Safety.Openness
{
    [Flags]
    public enum SafetyPrintoutOption
    {
        All = 4,
        Compact = 128
    }
}

// Stand-in for the host framework: Siemens.Automation.Openness.ObjectModel.DataExchange enum BlockExportOptions, which
// values of a block's instances an export through the open interface writes.
using System;

namespace Siemens.Automation.Openness.ObjectModel.DataExchange
{
    [Flags]
    public enum BlockExportOptions
    {
        None = 0,
        WithInstanceActualValues = 0x1,
        WithInstanceStartValues = 0x2
    }
}

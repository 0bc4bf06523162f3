// Stand-in for the host framework: Siemens.Automation.Openness.ObjectModel.DataExchange enum DataExchangeOptions, what an
// export through the open interface writes besides the objects themselves.
using System;

namespace Siemens.Automation.Openness.ObjectModel.DataExchange
{
    [Flags]
    public enum DataExchangeOptions
    {
        None = 0,
        ExportComments = 0x1,
        ExportIntermediateFiles = 0x2
    }
}

// Stand-in for the host framework: Siemens.Automation.CommonServices.Library enum LibraryImportOptions, the options of an
// import into a library as an Openness caller passes them (None: the import's own defaults); a flags enum.
using System;

namespace Siemens.Automation.CommonServices.Library
{
    [Flags]
    public enum LibraryImportOptions
    {
        None = 0,
    }
}

using System.Collections.Generic;
using Siemens.TechTrace.Editor.Interfaces.Presentation;
using Siemens.TechTrace.Editor.Interfaces.Sampling;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Editor.Common.DisplayFormatter
{
    /// <summary>
    /// Chooses formatters by display format and signal type. Date and time signals also pass their
    /// subtype, which is None otherwise.
    /// </summary>
    internal interface IDisplayFormatterFactory
    {
        /// <summary>
        /// Gets formatter for the specified display format type and signal type
        /// </summary>
        IDisplayFormatter GetDisplayFormatter(TraceDisplayFormat displayFormat, TraceConfigurationSignalTypeCode typeCode, DateTimeSignalTypeCode dateTimeTypeCode = DateTimeSignalTypeCode.None);

        /// <summary>
        /// Gets formatter for the specified display format type
        /// </summary>
        IDisplayFormatter GetNvtDisplayFormatter(TraceDisplayFormat displayFormat, TraceConfigurationSignalTypeCode typeCode, IDictionary<string, ValueUnion> namedValues);
    }
}

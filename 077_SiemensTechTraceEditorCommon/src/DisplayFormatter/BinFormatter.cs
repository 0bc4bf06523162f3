using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Editor.Common.DisplayFormatter
{
    /// <summary>
    /// Binary output, one bit per digit.
    /// </summary>
    internal class BinFormatter : FormatterBase
    {
        public BinFormatter(TraceConfigurationSignalTypeCode typeCode)
            : base(2, 1, typeCode)
        {
        }
    }
}

using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Editor.Common.DisplayFormatter
{
    /// <summary>
    /// Octal output, three bits per digit.
    /// </summary>
    internal class OctFormatter : FormatterBase
    {
        public OctFormatter(TraceConfigurationSignalTypeCode typeCode)
            : base(8, 3, typeCode)
        {
        }
    }
}

/*
 * Describes a trace signal for display. Its data type and id are fixed, while its colour, format,
 * group, selection, scaling and visible Y range can be set.
 */
namespace Siemens.TechTrace.Editor.Interfaces.Presentation
{
    public interface ISignal
    {
        bool AutoScale { get; set; }
        Siemens.TechTrace.Editor.Interfaces.TraceManagement.TraceConfigurationSignalTypeCode DataTypeCode { get; }
        System.Drawing.Color DisplayColor { get; set; }
        Siemens.TechTrace.Editor.Interfaces.TraceManagement.TraceDisplayFormat DisplayFormat { get; set; }
        int Group { get; set; }
        bool IsSelected { get; set; }
        string SignalId { get; }
        /// <summary>
        /// MinMax has only getters, so changing the visible range means assigning a new MinMax.
        /// </summary>
        MinMax VisibleYMinMax { get; set; }
        /// <summary>The signals this signal is expanded into (e.g. the bits of a word).</summary>
        System.Collections.Generic.IEnumerable<ISignal> ExpandedSignal();
    }
}

namespace Siemens.TechTrace.Editor.Model
{
    /// <summary>How a signal was shown, kept to be given back to the signal (e.g. after a reload).</summary>
    public interface ISignalBufferable
    {
        bool AutoScale { get; }
        System.Drawing.Color DisplayColor { get; }
        Siemens.TechTrace.Editor.Interfaces.TraceManagement.TraceDisplayFormat DisplayFormat { get; }
        System.Collections.Generic.IEnumerable<ISignalBufferable> ExpandedSignal { get; }
        int Group { get; }
        bool IsExpandable { get; }
        bool IsSelected { get; }
        string SignalId { get; }
        Siemens.TechTrace.Editor.Interfaces.Presentation.MinMax VisibleYMinMax { get; }
    }
}

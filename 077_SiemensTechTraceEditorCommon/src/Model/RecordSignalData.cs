using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Editor.Model
{
    /// <summary>
    /// A signal as stored in a recording: how it is shown, and the signals it is expanded into.
    /// </summary>
    public class RecordSignalData : ConfigurationSignalData
    {
        /// <summary>The signal's id within a combination of recordings.</summary>
        public string CombinedSignalId { get; set; }

        public TraceDisplayFormat DisplayFormat { get; set; }

        public int Group { get; set; }

        public double MaxVisibleY { get; set; }

        public double MinVisibleY { get; set; }

        public bool IsSelected { get; set; }

        public bool AutoScale { get; set; }

        /// <summary>The signals this one is expanded into, or null.</summary>
        public ExpandedRecordSignalData Expanded { get; set; }
    }
}

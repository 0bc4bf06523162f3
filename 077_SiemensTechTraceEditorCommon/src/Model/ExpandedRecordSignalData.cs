namespace Siemens.TechTrace.Editor.Model
{
    /// <summary>
    /// The signals a recorded signal is expanded into (e.g. the bits of a word).
    /// </summary>
    public class ExpandedRecordSignalData
    {
        public RecordSignalData[] RecordSignalData { get; set; } = new RecordSignalData[0];
    }
}

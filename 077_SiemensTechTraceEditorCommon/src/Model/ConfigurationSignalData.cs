namespace Siemens.TechTrace.Editor.Model
{
    /// <summary>
    /// A signal as stored in a trace configuration: its id and how it is drawn.
    /// </summary>
    public class ConfigurationSignalData
    {
        public string SignalId { get; set; }

        public SignalVisualisationData VisualisationData { get; set; } = new SignalVisualisationData();
    }
}

namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    /// <summary>A trace configuration as the device logic edits it: its names and its signals.</summary>
    public interface ITraceConfiguration : ITraceConfigurationReadOnly
    {
        new System.Guid Id { get; set; }
        new string ConfigurationName { get; set; }
        new string ConfigurationAuthor { get; set; }
        new string ConfigurationComment { get; set; }
        new ulong CycleTimeInNs { get; set; }
        ITraceConfigurationSignal CreateSignal();
        void MoveSignal(ITraceConfigurationSignal signal, uint index);
        void RemoveSignal(ITraceConfigurationSignal signal);
        void SignalCreationFinished(ITraceConfigurationSignal signal);
    }
}

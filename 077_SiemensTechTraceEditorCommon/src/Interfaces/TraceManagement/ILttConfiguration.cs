namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    /// <summary>A long-term trace configuration: a trace configuration whose samples go to files in a folder.</summary>
    public interface ILttConfiguration : ITraceConfiguration
    {
        string FileNamePrefix { get; }
        string FolderPath { get; set; }
    }
}

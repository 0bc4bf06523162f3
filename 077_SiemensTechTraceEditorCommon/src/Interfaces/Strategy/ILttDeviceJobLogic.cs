namespace Siemens.TechTrace.Editor.Interfaces.Strategy
{
    /// <summary>The device logic of a long-term trace job, whose samples go to a file writer.</summary>
    public interface ILttDeviceJobLogic : ITraceDeviceLogic
    {
        void ReadRecord(Siemens.TechTrace.Editor.Interfaces.TraceManagement.ILttRecord record, bool readOnly);
        bool InstallJob();
        bool RemoveJob();
        bool ActivateJob();
        bool DeactivateJob();
        void SetSampleWriter(Siemens.TechTrace.Editor.Interfaces.Sampling.External.IFileSampleWriter sampleWriter);
    }
}

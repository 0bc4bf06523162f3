namespace Siemens.TechTrace.Editor.Interfaces.Sampling.External
{
    /// <summary>Writes the samples of a long-term trace to files.</summary>
    public interface IFileSampleWriter
    {
        void WriteSamples(ISample[] samples);
    }
}

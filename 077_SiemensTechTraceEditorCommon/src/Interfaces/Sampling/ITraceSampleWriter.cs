namespace Siemens.TechTrace.Editor.Interfaces.Sampling
{
    /// <summary>Adds samples to a trace record: a sample is started, gets one value per signal column, and is ended.</summary>
    public interface ITraceSampleWriter : System.IDisposable
    {
        void Reset();
        void WriteSampleBase(int sampleIndex, ulong timeStamp);
        void WriteSampleStart(int sampleIndex, ulong timeStamp);
        void WriteValue(bool value);
        void WriteValue(int value);
        void WriteValue(uint value);
        void WriteValue(long value);
        void WriteValue(ulong value);
        void WriteValue(float value);
        void WriteValue(double value);
        void WriteInvalidValue();
        void WriteSampleEnd();
        void Close(bool complete);
    }
}

namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The tis value of the PLC languages.
    /// </summary>
    public interface ITisValue
    {
        /// <summary>The job the value belongs to (null once detached).</summary>
        ITisJob Job { get; }

        ITisDataAddress DataAddress { get; }

        TisBufferType BufferType { get; }

        /// <summary>The size of the value's buffer in bytes.</summary>
        int Size { get; }

        TisValueFlags Flags { get; }

        /// <summary>The value's age as the server counts it.</summary>
        int Age { get; }

        int ChangeCounter { get; }

        TisResult Init(TisBufferType bufferType, int size);

        bool IsFitForDataAddress(ITisDataAddress dataAddress);

        TisResult Set(byte[] value);

        TisResult Set(string value);

        TisResult Set(int value);

        TisResult Set(long value);

        TisResult Set(ulong value);

        TisResult Set(double value);

        TisResult SetFlags(TisValueFlags flags);

        byte[] GetBuffer(out int count, out TisValueFlags flags);

        long GetInt64(out int count, out TisValueFlags flags);

        ulong GetUInt64(out int count, out TisValueFlags flags);

        double GetReal64(out int count, out TisValueFlags flags);

        TisResult DetachJob();
    }
}

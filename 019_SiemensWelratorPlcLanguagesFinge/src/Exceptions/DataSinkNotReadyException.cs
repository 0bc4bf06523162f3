using System;

namespace Siemens.Welrator.PlcLanguages.FingerprintService
{
    /// <summary>
    /// Thrown where a data sink can't take the data of a computation yet; TryLater tells that the computation may be
    /// tried again later (the container then tolerates it).
    /// </summary>
    [Serializable]
    public sealed class DataSinkNotReadyException : FingerprintExceptionBase
    {
        internal DataSinkNotReadyException(string msg, bool tryLater, Exception innerException = null)
            : base(msg, innerException)
        {
            TryLater = tryLater;
        }

        public bool TryLater { get; }
    }
}

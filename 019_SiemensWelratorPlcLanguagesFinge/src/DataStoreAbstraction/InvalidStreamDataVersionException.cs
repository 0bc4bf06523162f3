using System;
using Siemens.Welrator.PlcLanguages.FingerprintService.Exceptions;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataStoreAbstraction
{
  /// <summary>
  /// This exception indicates the encounter of a data stream containing not a good data version information, which is required to process the stream fully.
  /// </summary>
  [Serializable]
  public sealed class InvalidStreamDataVersionException : Exceptions.FingerprintException
  {
    #region Constructor

    /// <summary>
    /// The standard constructor handing out an exception instance with the given message.
    /// </summary>
    /// <param name="message">The message provided with the exception.</param>
    internal InvalidStreamDataVersionException(string message)
      : base(message)
    {
    }

    #endregion
  }
}

using System;
using System.IO;
namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataSink {

  /// <summary>
  /// A simple utility class, which will temporarily seek to the start of the provided
  /// stream and restore the stream to its original position on cleanup / dispose.<br/>
  /// As a result, the stream's position will be set back to where it was initially.<br/>
  /// If the stream was at position zero on construction, then the class does not change anything
  /// about the state of the stream, so the cleanup time is ensured to be constrainted.
  /// </summary> 
  internal class StreamPositionMementoAndRestore : IDisposable {

    /// <summary>
    /// The stream must be seekable and at a non-negative position. Only a non-zero position causes
    /// a seek here and on dispose. At position zero the stream is not kept, and dispose does
    /// nothing.
    /// </summary>
    public StreamPositionMementoAndRestore(Stream stream) {
      if (stream == null)
        throw new ArgumentNullException(nameof(stream));
      if (!stream.CanSeek)
        throw new ArgumentException("In order to properly restore and retriev the stream it must support the seek feature!", nameof(stream));
      m_StreamPositionInitial = stream.Position;
      if (m_StreamPositionInitial < 0L)
        throw new ArgumentException($"The initial stream position {m_StreamPositionInitial} is not acceptable!", nameof(stream));
      if (m_StreamPositionInitial != 0L) {
        m_Stream = stream;
        m_Stream.Seek(0L, SeekOrigin.Begin);
      }
    }

    public long StreamLength { get { return m_StreamPositionInitial; } }

    /// <summary>
    /// Returns to the position saved at construction, wherever reading stopped. A stream at 10 read
    /// to 50 goes back to 10.
    /// </summary>
    void IDisposable.Dispose() {
      m_Stream?.Seek(m_StreamPositionInitial, SeekOrigin.Begin);
    }

    private readonly Stream m_Stream;
    private readonly long m_StreamPositionInitial;
  }

}

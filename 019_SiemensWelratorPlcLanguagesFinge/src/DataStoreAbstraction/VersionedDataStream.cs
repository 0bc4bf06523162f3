using System;
using System.IO;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataStoreAbstraction
{
  /// <summary>
  /// This structure as direct successor of the <see cref="VersionedDataStore"/> structure is focused on reading of the serialization. Thus managedly cutting of the version information of the data stream to allow for XML stream processing as well.
  /// </summary>
  internal struct VersionedDataStream
  {
    #region Constructor

    /// <summary>
    /// Constructs a version data stream based on the given <see cref="VersionedDataStore"/> instance.
    /// </summary>
    /// <param name="dataStore">A <see cref="VersionedDataStore"/> structure instance delivering blob and version information.</param>
    public VersionedDataStream(VersionedDataStore dataStore)
    {
      m_VersionedDataStore = dataStore;
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Delivers the encapsulated version information.
    /// </summary>
    public Version Version
    {
      get
      {
        return m_VersionedDataStore.Version;
      }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Initializes a stream for reading. The managed version will be used to detect and process the underlying version information part of the stream.
    /// </summary>
    /// <returns>Returns the position processed stream instance for reading.</returns>
    public Stream GetReadStream()
    {
      var dataStream = m_VersionedDataStore.CoreBlob.GetStream(default(BlobMode), FileAccess.Read);
      // Streams of these two versions have no header, so they are returned from their start
      // unchanged.
      if (Version == VersionedDataStore.VersionOfNullOrEmptyStream ||
          Version == VersionedDataStore.VersionOfStreamWithoutVersion)
      {
        return dataStream;
      }
      // All other versions must carry a header matching the expected version. The returned stream
      // is positioned after the 16-byte header.
      try
      {
        return PositionStreamAndCheckVersion(dataStream, Version);
      }
      catch
      {
        dataStream?.Dispose();
        throw;
      }
    }

    #endregion

    #region Private Static methods

    private static Stream PositionStreamAndCheckVersion(Stream dataStream, Version version)
    {
      // Check inputs.
      if (dataStream == null)
      {
        throw new ArgumentNullException("dataStream", "A valid, non null parameter must be provided!");
      }

      if (version == null)
      {
        throw new ArgumentNullException("version", "A valid, non null parameter must be provided!");
      }

      // Seekability is required here even though StreamVersionInfo only reads forward.
      if (!dataStream.CanSeek)
      {
        throw new ArgumentException("The data-stream must be seekable!", "dataStream");
      }

      // Read and check if version header is present and correct.
      var headerStructure = new StreamVersionInfo(dataStream);
      // Never true in practice, because StreamVersionInfo throws instead of returning an invalid
      // header.
      if (!headerStructure.IsValid)
      {
        throw new InvalidStreamDataVersionException("The passed stream does not have a valid version header!");
      }
      if (headerStructure.Version != version)
      {
        throw new DataVersionMistmatchException(headerStructure.Version, version);
      }

      // Return the stream.
      return dataStream;
    }
    #endregion

    #region Private Attributes

    private readonly VersionedDataStore m_VersionedDataStore;

    #endregion
  }
}

using System;
using System.IO;
using System.Linq;
using Siemens.Welrator.PlcLanguages.FingerprintService.Extensions;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataStoreAbstraction
{
  /// <summary>
  /// This is a version info structure allowing to peek at the beginning of a byte stream to determine, if a version structure is found.
  /// </summary>
  internal struct StreamVersionInfo
  {
    #region Private constants

    /// <summary>
    /// The header length, 16, written big-endian as two bytes.
    /// </summary>
    private static readonly byte[] VersionInfoHeaderLenghtBuffer = { 0, 16 };

    private static readonly byte[] HeaderStartMarkerBuffer = { 222, 173, 190, 239 }; // 0xdeadbeef

    /// <summary>
    /// Header layout: bytes 0-1 length, bytes 2-5 start marker, bytes from 6 the version. Reading
    /// and writing must agree on these offsets.
    /// </summary>
    private const ushort VersionInfoHeaderLength = 16;
    private const int OffsetOfVersionInfoHeader = 0;
    private const int OffsetOfHeaderStartMarker = 2;
    private const int OffsetOfDataStoreVersion = 6;

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes the structure based on the provided data stream.
    /// </summary>
    /// <param name="inputStream"> The stream to check if a version is stored. </param>
    public StreamVersionInfo(Stream inputStream)
    {
      // Check argument information.
      if (inputStream == null)
      {
        // The stream is advanced by 16 bytes, so a caller reading afterwards starts right after
        // the header.
        throw new ArgumentNullException("inputStream");
      }

      // Begin initialization.
      var versionInformationBuffer = new byte[VersionInfoHeaderLength];

      // Fields must all be assigned before leaving a struct constructor. These are overwritten on
      // success.
      IsValid = false;
      IsXmlFormat = false;
      Version = null;

      // Process stream.
      if (VersionInfoHeaderLength != inputStream.Read(versionInformationBuffer, 0, VersionInfoHeaderLength))
      {
        // A single Read may return fewer bytes than asked even if more follow; here that short
        // read is treated as a broken stream.
        throw new InvalidOperationException("Could not properly process the data-base data-stream!");
      }
      else
      {
        // Check header start marker.
        if (!versionInformationBuffer.Skip(VersionInfoHeaderLenghtBuffer.Length).Take(HeaderStartMarkerBuffer.Length)
          .SequenceEqual(HeaderStartMarkerBuffer))
        {
          // Stream doesn't start with version header!
          throw new InvalidOperationException("Could not properly process the data-base data-stream!");
        }

        // Record version.
        Version =
          versionInformationBuffer.DeSerialize(OffsetOfDataStoreVersion, true);

        // This structure only gets constructed in cases of valid and XML-format.
        IsValid = true;
        // Only one format exists, so every instance that finishes construction is valid and XML;
        // failures throw instead of returning IsValid false.
        IsXmlFormat = true;
      }
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Check if the structure actually initialized a complete header structure.
    /// </summary>
    public bool IsValid { get; }

    /// <summary>
    /// Gets the version stored in the data stream if <see cref="IsValid"/> is TRUE.
    /// </summary>
    public Version Version { get; }

    /// <summary>
    /// Gets the information, if the stored data stream is given in XML format.
    /// </summary>
    public bool IsXmlFormat { get; }

    /// <summary>
    /// Gets the information, if the stored data stream is given in edm binary format.
    /// </summary>
    public bool IsBinaryFormat
    {
      get
      {
        return !IsXmlFormat;
      }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// This allows for serialization of version stream information.
    /// </summary>
    /// <param name="blobStream">This writable stream will be accepting the header serialization.</param>
    /// <param name="dataStoreVersion">The version instance to serialize to the stream.</param>
    public static void Serialize(Stream blobStream, Version dataStoreVersion)
    {
      var versionHeaderBuffer = new byte[VersionInfoHeaderLength];
      // The same constants are used for reading, so the written header always matches what
      // StreamVersionInfo expects.
      VersionInfoHeaderLenghtBuffer.CopyTo(versionHeaderBuffer, OffsetOfVersionInfoHeader);
      HeaderStartMarkerBuffer.CopyTo(versionHeaderBuffer, OffsetOfHeaderStartMarker);

      // Assumes the serialized version fits in the 10 bytes after offset 6; CopyTo throws if it is
      // longer.
      byte[] versionStoreBuffer = dataStoreVersion.Serialize(true);
      versionStoreBuffer.CopyTo(versionHeaderBuffer, OffsetOfDataStoreVersion);

      // Only the 16-byte header is written; the data follows directly after it.
      blobStream.Write(versionHeaderBuffer, OffsetOfVersionInfoHeader, VersionInfoHeaderLength);
    }

    #endregion
  }
}

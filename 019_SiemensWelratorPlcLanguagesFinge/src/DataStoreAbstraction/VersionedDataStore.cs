using System;
using System.Collections.Generic;
using System.IO;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.FingerprintService.Serialization;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataStoreAbstraction
{
  /// <summary>
  /// This structure allows for combining the data store represented by a core blob with information about the store's version.
  /// </summary>
  internal struct VersionedDataStore
  {
    #region Public Constants

    /// <summary>
    /// This version constant adheres to the convention to publish data_store streams without version header as revision number one.
    /// </summary>
    public static readonly Version VersionOfStreamWithoutVersion = new Version(0, 0, 0, 1);

    /// <summary>
    /// This version constant adheres to the convention to publish empty/ not initialized data_store streams as revision number zero.
    /// </summary>
    public static readonly Version VersionOfNullOrEmptyStream = new Version(0, 0, 0, 0);

    #endregion

    #region Public Methods

    /// <summary>
    /// This static access method will hand out a new instance stored in the database.
    /// It guarantees transparent serialization.
    /// </summary>
    /// <param name="fingerprintData">The collection of single fingerprints to save.</param>
    /// <param name="dataStoreVersion">The version of how they should be serialized to.</param>
    /// <returns>Returns a new instance of the <see cref="VersionedDataStore"/> with a serialized container of fingerprints as <see cref="CoreBlob"/>.</returns>
    public static VersionedDataStore CreateInstance(IEnumerable<FingerprintData> fingerprintData, Version dataStoreVersion)
    {
      if (fingerprintData == null)
      {
        throw new ArgumentNullException("fingerprintData", "The parameter must not be NULL!");
      }

      if (dataStoreVersion == null)
      {
        throw new ArgumentNullException("dataStoreVersion", "The parameter must not be NULL!");
      }

      // Create a new database blob.
      var newBlobData = new CoreBlob();

      // Select the correct version saving method for the given version.
      Func<Stream, IEnumerable<FingerprintData>, long> serializerFunc = SelectSerializerFunc(dataStoreVersion);

      // Use a stream to save and serialize the data to the blob
      using (var stream = newBlobData.GetStream(default(BlobMode), FileAccess.Write))
      {
        // Write version header.
        StreamVersionInfo.Serialize(stream, dataStoreVersion);

        // Serialize fingerprint data.
        // ReSharper disable once UnusedVariable
        long writtenLength = serializerFunc(stream, fingerprintData);
        // The flush happens inside the using block so all data is in the blob before it is wrapped
        // and returned.
        stream.Flush();

        return new VersionedDataStore(newBlobData, dataStoreVersion);
      }
    }

    /// <summary>
    /// The standard constructor for the structure.
    /// </summary>
    /// <param name="coreBlob">The core blob having the data store.</param>
    /// <param name="blobVersion">The version of the data within the core blob.</param>
    public VersionedDataStore(CoreBlob coreBlob, Version blobVersion)
    {
      if (coreBlob == null)
      {
        throw new ArgumentNullException("coreBlob", "The parameter must not be NULL!");
      }

      if (blobVersion == null)
      {
        throw new ArgumentNullException("blobVersion", "Every blob must have an assigned version information!");
      }

      Version = blobVersion;
      CoreBlob = coreBlob;
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets the version information of the data-store stream.
    /// </summary>
    public Version Version { get; }

    /// <summary>
    /// Gets the underlying <see cref="CoreBlob"/> having the data-store stream.
    /// </summary>
    public CoreBlob CoreBlob { get; }

    #endregion

    #region Private Methods

    /// <summary>
    /// <para> Returns the serialization method/ function needed to serialize /deserialize the data at a certain version level. </para>
    /// <para> "Migration code" will be API breaking new versions at this stage of development. If this wont be the case (as in the future) this method will be extended correspondingly. </para>
    /// </summary>
    /// <param name="dataStoreVersion">A version of the data defining the serialization method.</param>
    /// <returns>A function accepting a stream and with a collection of FingerprintData and returning a position, which is used as indicator for number of written bytes.</returns>
    private static Func<Stream, IEnumerable<FingerprintData>, long> SelectSerializerFunc(Version dataStoreVersion)
    {
      if (dataStoreVersion == null)
      {
        throw new ArgumentNullException("dataStoreVersion", "The parameter must not be NULL!");
      }

      // Only one version supported at present.
      if (dataStoreVersion.Major == 1)
      {
        return DatabaseXmlSerializer.SerializeToStream;
      }

      throw new NotImplementedException(
          string.Format("There is no implementation for the data-store-version {0} available yet!",
                        dataStoreVersion));
    }

    #endregion
  }
}

using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.FingerprintService.Trace;
using System.Runtime.CompilerServices;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataStoreAbstraction
{
  /// <summary>
  /// This class encapsulates the specifics of storing the data_store data.
  /// </summary>
  internal abstract class DataBaseLayerBase : IDataBaseAbstractionLayer
  {
    #region Constructor & Destructor

    /// <summary>
    /// The standard constructor will hand out an instance, which operates on the given database object.
    /// </summary>
    /// <param name="boundCoreObject"> The data_base object on which this instance will operate. </param>
    protected DataBaseLayerBase(ICoreObject boundCoreObject)
    {
      // Remember the bound data_base object.
      DataBaseObject = boundCoreObject;
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Implementations read and write the blob together with its version information.
    /// </summary>
    public abstract VersionedDataStore DataStore { get; set; }

    /// <summary>
    /// A derived layer returns 0 when no value is stored.
    /// </summary>
    public abstract byte ValidState { get; set; }

    public abstract long DataVersion { get; set; }

    public abstract ConfigurationData ConfigurationData();

    /// <summary>
    /// Returns true when a database change touches this object or its fingerprint attributes in a
    /// way that makes cached data stale.
    /// </summary>
    public abstract bool IsReloadRequiredModelChange(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges);

    /// <summary>
    /// A handle to the trace infrastructure. Allows for mocking.
    /// </summary>
    protected internal ITraceInfrastructure TraceService { get; set; }

    /// <summary>
    /// Gets the bound data_base object for this instance.
    /// </summary>
    public ICoreObject DataBaseObject
    {
      get;
      private set;
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Retrieves an attribute set of a given type. The given type must be a sub type of the bound data_base object.
    /// </summary>
    /// <typeparam name="T"> The type of the bound attribute set instance. </typeparam>
    /// <returns> It returns a binding object on the requested attribute set. </returns>
    protected T GetDataBaseObjectAttributeSet<T>()
    {
      // Throws when the attribute set is missing, because the two-argument overload defaults
      // throwOnError to true.
      return GetDataBaseObjectAttributeSet<T, T>();
    }

    /// <summary>
    /// Retrieves an attribute set of a given type. The given type must be a sub type of the bound data_base object.
    /// </summary>
    /// <typeparam name="TRetrieve"> The type of the bound attribute set instance. </typeparam>
    /// <typeparam name="TResult"> The return type. </typeparam>
    /// <param name="throwOnError">OPTIONAL! A flag telling if the retriaval should operation should throw an exception on error or not. Default is TRUE - the exception will be thrown.</param>
    /// <returns> It returns a binding object on the reuested attribute set. </returns>
    protected TResult GetDataBaseObjectAttributeSet<TRetrieve, TResult>(bool throwOnError = true)
    {
      // An unchecked cast: TResult must be a type the retrieved attribute set can be cast to, or
      // this throws InvalidCastException.
      return (TResult)DataBaseObject.GetAttributeSet(typeof(TRetrieve), throwOnError);
    }

    /// <summary>
    /// Retrieves an attribute set of a given type. The given type must be a sub type of the bound data_base object.
    /// </summary>
    /// <typeparam name="T"> The type of the bound attribute-set instance. </typeparam>
    /// <returns> It returns a binding object on the reuested attribute-set, if available, NULL otherwise. </returns>
    protected T TryGetDataBaseObjectAttributeSet<T>()
    {
      // A missing set gives null, so T must be a reference type; otherwise unboxing null throws.
      return (T)DataBaseObject.GetAttributeSet(typeof(T), false);
    }

    /// <summary>
    /// Returns the version number depending on if the blob is an empty stream.
    /// </summary>
    /// <param name="blob"> The stored blob, which may be NULL. </param>
    /// <returns> The version to assume for a blob without stored version information. </returns>
    protected static Version VersionForMissingVersionStorage(CoreBlob blob)
    {
      // Null and zero-length blobs both count as "never written", version 0.0.0.0. A blob with
      // content but no stored version is treated as data written before version headers existed,
      // version 0.0.0.1.
      if (blob == null || blob.Length == 0)
      {
        return VersionedDataStore.VersionOfNullOrEmptyStream;
      }

      // Is going to be possibly upgraded later.
      return VersionedDataStore.VersionOfStreamWithoutVersion;
    }

    #endregion
  }
}

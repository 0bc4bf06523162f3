using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.FingerprintService.Extensions;
using Siemens.Welrator.PlcLanguages.FingerprintService.Trace;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Model;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataStoreAbstraction
{
  /// <summary>
  /// This class allows for operating on the fingerprint database storage in an expando specific way.
  /// </summary>
  /// <typeparam name="T"> The attribute set type which should be used for the fingerprint data. </typeparam>
  internal sealed class DataBaseLayerForExpandoAttributeSet<T>
    : DataBaseLayerBase
      where T : IGenericAttributeSet
  {
    #region Constructor & Destructor

    /// <summary>
    /// Standard constructor.
    /// </summary>
    /// <param name="boundCoreObject"> The data_base object on which this layer is layer should operate on. </param>
    /// <param name="prefix"> OPTIONAL! A prefix string to be used to distinguish fingerprint data for different concerns in database. </param>
    public DataBaseLayerForExpandoAttributeSet(ICoreObject boundCoreObject, string prefix = null)
      : base(boundCoreObject)
    {
      // Throws if the bound object lacks the attribute set of type T. The prefix argument is not
      // used.
      fingerprintDataAttributeSet = GetDataBaseObjectAttributeSet<T, IGenericAttributeSet>();
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// With a subtype the levels are full type name plus subtype, otherwise the type name alone. No
    /// validity state is passed, unlike the specialized layer.
    /// </summary>
    public override ConfigurationData ConfigurationData()
    {
      ICoreObject coreObject = DataBaseObject;
      var coreAttributes =
        (ICoreAttributes)coreObject.GetAttributeSet(typeof(ICoreAttributes), true);

      ConfigurationLevels configurationLevels;
      if (string.IsNullOrEmpty(coreAttributes.Subtype))
      {
        configurationLevels = new ConfigurationLevels(coreObject.GetObjectType().FullName);
      }
      else
      {
        configurationLevels = new ConfigurationLevels(coreObject.GetObjectType().FullName,
                                                      coreAttributes.Subtype);
      }

      return new ConfigurationData(configurationLevels, coreObject);
    }

    /// <summary>
    /// Gets/ sets the attribute for the data-store blob.
    /// </summary>
    public override VersionedDataStore DataStore
    {
      get
      {
        var blobData = (CoreBlob)fingerprintDataAttributeSet.GetAttribute(AttributeNameFingerprintDataStore);
        object versionExpandoAttributeValue
          = fingerprintDataAttributeSet.GetAttribute(AttributeNameFingerprintDataStoreVersion);

        Version storedVersion = versionExpandoAttributeValue != null
          ? ((ulong)versionExpandoAttributeValue).ToVersion()
          : VersionForMissingVersionStorage(blobData);

        if (blobData == null)
        {
          // A missing blob is accepted only when the version also says "empty". Any other stored
          // version with no blob means the two attributes disagree.
          if (storedVersion != VersionedDataStore.VersionOfNullOrEmptyStream)
          {
            throw new DataIntegrityException(
              // ReSharper disable once UseStringInterpolation
              string.Format(
                "The blob must not be NULL for a given version of {0}!", storedVersion));
          }

          // An empty blob stands in for a missing one, because VersionedDataStore rejects null.
          blobData = new CoreBlob();
        }

        return new VersionedDataStore(blobData, storedVersion);
      }
      set
      {
        // The version is written before the blob. A reader between the two writes can see the new
        // version with the old blob.
        fingerprintDataAttributeSet.SetAttribute(AttributeNameFingerprintDataStoreVersion,
                                                 value.Version.ToULong());
        fingerprintDataAttributeSet.SetAttribute(
          AttributeNameFingerprintDataStore,
          value.CoreBlob);
      }
    }

    /// <summary>
    /// Gets/ sets the attribute for the valid-state.
    /// </summary>
    public override byte ValidState
    {
      get
      {
        object attributeValue = fingerprintDataAttributeSet.GetAttribute(AttributeNameFingerprintValidState);

        if (attributeValue == null)
        {
          return 0;
        }

        // Throws InvalidCastException if the stored value is not boxed as a byte.
        return (byte)attributeValue;
      }
      set
      {
        fingerprintDataAttributeSet.SetAttribute(AttributeNameFingerprintValidState, value);
      }
    }

    public override long DataVersion
    {
      get
      {
        object attributeValue = fingerprintDataAttributeSet.GetAttribute(AttributeNameFingerprintDataVersion);
        if (attributeValue == null)
        {
          return 0;
        }

        // The stored value must be boxed as a long, or the unbox throws.
        return (long)attributeValue;
      }
      set
      {
        fingerprintDataAttributeSet.SetAttribute(AttributeNameFingerprintDataVersion, value);
      }
    }

    public override bool IsReloadRequiredModelChange(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
    {
      // Only Changed notifications can require a reload. Any insert or delete of the object does,
      // and a modification does only when one of the fingerprint attributes in the expando set of
      // type T changed.
      if (notificationType == NotificationType.Changed)
      {
        // Create specific handling for those item types,
        // which are delivered with the given attribute set.
        if (modelChangeTypes.HasFlag(ModelChangeTypes.ObjectDeleted))
        {
          return true;
        }

        if (modelChangeTypes.HasFlag(ModelChangeTypes.ObjectInserted))
        {
          return true;
        }

        if (modelChangeTypes.HasFlag(ModelChangeTypes.ObjectModified))
        {
          // Assumes the change set holds an entry for this object whenever ObjectModified is set;
          // a null result would throw here.
          IObjectChanges objectChanges = modelChanges.GetObjectChanges(DataBaseObject.Id);
          if (objectChanges.IsAttributesChanged)
          {
            foreach (IAttributeChange attributeChange in objectChanges.GetChangedAttributes())
            {
              IAttributeSetInfo attributeSetInfo = attributeChange.AttributeSetInfo;
              if (attributeSetInfo.IsExpando &&
                  attributeSetInfo.FullName == typeof(T).FullName)
              {
                if (attributeChange.AttributeName == AttributeNameFingerprintDataVersion ||
                    attributeChange.AttributeName == AttributeNameFingerprintDataStore ||
                    attributeChange.AttributeName == AttributeNameFingerprintValidState
                    )
                {
                  // Handle modification of fingerprint attribute set explicitly.
                  return true;
                }
              }
            }
          }
        }
      }
      return false;
    }
    #endregion

    #region Private constants

    // ReSharper disable once StaticMemberInGenericType
    private const string AttributeNameFingerprintDataStore = "FingerprintInfrastructure.Container.DataStore";

    // ReSharper disable once StaticMemberInGenericType
    private const string AttributeNameFingerprintDataStoreVersion =
      "FingerprintInfrastructure.Container.DataStoreVersion";

    // ReSharper disable once StaticMemberInGenericType
    private const string AttributeNameFingerprintValidState = "FingerprintInfrastructure.Container.ValidState";

    // ReSharper disable once StaticMemberInGenericType
    private const string AttributeNameFingerprintDataVersion = "FingerprintInfrastructure.Container.DataVersion";

    #endregion


    #region Attributes

    /// <summary>
    /// The attribute-set holding the fingerprint data.
    /// </summary>
    private readonly IGenericAttributeSet fingerprintDataAttributeSet;

    #endregion
  }
}

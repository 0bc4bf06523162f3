using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Fingerprints.BusinessIntegration;
using Siemens.Welrator.PlcLanguages.FingerprintService.Extensions;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataStoreAbstraction
{
  /// <summary>
  /// This class allows for operating on the fingerprint database storage following the convention of providing specific attribute sets.
  /// </summary>
  internal sealed class DataBaseLayerForSpecializedFingerprintAttributeSet : DataBaseLayerBase
  {
    #region Constructor
    
    /// <summary>
    /// The standard constructor handing out a layer which should operate on the given data_base object.
    /// </summary>
    /// <param name="boundCoreObject">The data_base object on which an abstraction of the persistence should operate on.</param>
    public DataBaseLayerForSpecializedFingerprintAttributeSet(ICoreObject boundCoreObject)
      : base(boundCoreObject)
    {
      // Select data_base attribute sets for fingerprint abstraction.
      // ReSharper disable once AssignNullToNotNullAttribute
      m_FingerprintDataAttributeSet = GetDataBaseObjectAttributeSet<ICommonFingerprintData>();
      // ReSharper disable once AssignNullToNotNullAttribute
      m_VersionExpandoAttributeSet = GetDataBaseObjectAttributeSet<ICoreExpandoAttributes, IGenericAttributeSet>();

      // This check runs after the throwing retrieval, so a missing set has normally already
      // thrown. It only guards a retrieval that returns null.
      if (m_FingerprintDataAttributeSet == null)
      {
        throw new ArgumentException("The passed object does not provide the required attribute-set \"ICommonFingerprintData\" to store the data!", "boundCoreObject");
      }

      if (m_VersionExpandoAttributeSet == null)
      {
        throw new ArgumentException("The passed object does not provide the required attribute-set for storing the version information!", "boundCoreObject");
      }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Gets and sets the data storage. Getting and setting of the attribute
    /// will be performed transparently and physically in the database.
    /// </summary>
    public override VersionedDataStore DataStore
    {
      get
      {
        CoreBlob coreBlob = m_FingerprintDataAttributeSet.DataStore;

        object expandoValue = m_VersionExpandoAttributeSet.GetAttribute(DataStoreVersionExpandoAttributeName);
        // Falls back to a second expando set for the version, so data whose version was stored
        // there is still read. A missing set there gives null, not an exception.
        if (expandoValue == null)
        {
          // ReSharper disable once AssignNullToNotNullAttribute
          expandoValue = GetDataBaseObjectAttributeSet<IExpandoInformationData, IGenericAttributeSet>(false)?
                    .GetAttribute(DataStoreVersionExpandoAttributeName);
        }

        Version dataStoreVersion = expandoValue != null
          ? ((ulong)expandoValue).ToVersion()
          : VersionForMissingVersionStorage(coreBlob);

        return new VersionedDataStore(coreBlob, dataStoreVersion);
      }
      set
      {
        // Written in the other order is possible, but here the version goes first. A failure
        // between the two writes leaves a new version next to the old blob.
        m_VersionExpandoAttributeSet.SetAttribute(DataStoreVersionExpandoAttributeName, value.Version.ToULong());
        m_FingerprintDataAttributeSet.DataStore = value.CoreBlob;

        TraceService?.TraceDebug?.Trace(
            "FingerprintService.DataBaseLayerForSpecializedFingerprintAttributeSet.DataStore.Set",
            string.Format("{0} - New data-blob committed to data-base", TraceService.ObjectTraceId));
      }
    }

    public override byte ValidState
    {
      get
      {
        return m_FingerprintDataAttributeSet.ValidState;
      }
      set
      {
        m_FingerprintDataAttributeSet.ValidState = value;

        TraceService?.TraceDebug?.Trace(
            "FingerprintService.DataBaseLayerForSpecializedFingerprintAttributeSet.ValidState.Set",
            string.Format("{0} - New valid-state '{1}' committed to data-base",
                          TraceService.ObjectTraceId,
                          value));
      }
    }

    public override long DataVersion
    {
      get
      {
        return m_FingerprintDataAttributeSet.DataVersion;
      }
      set
      {
        m_FingerprintDataAttributeSet.DataVersion = value;

        TraceService?.TraceDebug?.Trace(
            "FingerprintService.DataBaseLayerForSpecializedFingerprintAttributeSet.DataVersion.Set",
            string.Format("{0} - New data-version '{1}' committed to data-base",
                          TraceService.ObjectTraceId,
                          value));
      }
    }

    public override ConfigurationData ConfigurationData()
    {
      IFingerprintContainerConfigurationProvider configurationProvider =
        ContainerConfigurationProvider(DataBaseObject);

      // An object that supplies its own provider fully overrides the type-name based levels below.
      if (configurationProvider != null)
      {
        return configurationProvider.CreateContainerConfiguration(DataBaseObject);
      }

      ICoreAttributes coreAttributes =
        GetDataBaseObjectAttributeSet<ICoreAttributes>();
      ICoreObject coreObject = DataBaseObject;

      ConfigurationLevels configurationLevels;
      if (string.IsNullOrEmpty(coreAttributes.Subtype))
      {
        configurationLevels = new ConfigurationLevels(coreObject.GetObjectType().FullName);
      }
      else
      {
        // With a subtype, the block language is added as a third level; it is null when the object
        // has no block source data.
        configurationLevels = new ConfigurationLevels(coreObject.GetObjectType().FullName,
                                                      coreAttributes.Subtype, BlockLanguage);
      }

      // The last argument is true for levels that are not treated as block fingerprints; see
      // ComputeConfigurationLevelsValidityState.
      return new ConfigurationData(configurationLevels, coreObject, ComputeConfigurationLevelsValidityState(configurationLevels));
    }

    /// <summary>
    /// Checks if a given model change is requiring a reload of the entries or not.
    /// </summary>
    /// <param name="notificationType">The notification type.</param>
    /// <param name="modelChangeTypes">The model change type.</param>
    /// <param name="modelChanges">The delivered model changes.</param>
    /// <returns>Returns TRUE if a reload of the data is required, FALSE otherwise.</returns>
    public override bool IsReloadRequiredModelChange(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
    {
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
          // An inserted tag table fingerprint container requires no reload.
          if (DataBaseObject.IsTypeOf(typeof(EAMTZTagTableFingerprintContainer)))
          {
            return false;
          }

          return true;
        }

        if (modelChangeTypes.HasFlag(ModelChangeTypes.ObjectModified))
        {
          IObjectChanges objectChanges = modelChanges.GetObjectChanges(DataBaseObject.Id);
          if (objectChanges.IsAttributesChanged)
          {
            foreach (IAttributeChange attributeChange in objectChanges.GetChangedAttributes())
            {
              // Matches by the attribute set's short name, not its full name.
              if (attributeChange.AttributeSetInfo.Name.Equals("ICommonFingerprintData"))
              {
                // Handle modification of fingerprint attribute set explicitly.
                return true;
              }
            }
          }
        }
      }

      return false;
    }

    #endregion

    #region Private Methods

    private string BlockLanguage
    {
      get
      {
        IGeneralBlockSourceData generalBlockSourceData =
          TryGetDataBaseObjectAttributeSet<IGeneralBlockSourceData>();

        return generalBlockSourceData != null
          ? EnumConverter.ToString(generalBlockSourceData.BlockLanguage)
          : null;
      }
    }

    /// <summary>
    /// <para> This is a static convenience function to determine the validity of a created configuration level. </para>
    /// <para> A configuration level is consider invalid, if it is only an indicator from an stacked partial block fingerprint. </para>
    /// </summary>
    /// <param name="configurationlevels"> The configuration level as largest common denominator of an updated bucket. </param>
    /// <returns> It returns TRUE, is considered invalid. </returns>
    private static bool ComputeConfigurationLevelsValidityState(ConfigurationLevels configurationlevels)
    {
      // Any instance with at least one sub-level indicator
      // (not being a split-block or expando sub-key)
      // must be from a stacked partial.
      if (!string.IsNullOrEmpty(configurationlevels.SubLevel))
      {
        // Any sub-level makes the result true regardless of the root.
        return true;
      }

      // Online tag table data is handled like a non-block fingerprint.
      if (configurationlevels.Root.StartsWith("Siemens.Welrator.Lang.Model.Blocks.OnlineEAMTZTagTableData"))
      {
        // StartsWith, so every root beginning with this prefix is covered.
        return true;
      }

      // Unit data is handled like a non-block fingerprint.
      if (configurationlevels.Root.Equals("Siemens.Welrator.Lang.Model.ProgUnit.UnitData") ||
          configurationlevels.Root.Equals("Siemens.Welrator.Lang.Model.Blocks.OnlineUnitData"))
      {
        return true;
      }

      // Only block fingerprints have validity check.
      return !configurationlevels.Root.StartsWith("Siemens.Welrator.Lang.Model.Blocks");
    }

    /// <summary>
    /// Gets the container configuration provider offered by the given object, if any.
    /// </summary>
    /// <param name="coreObject"> The data_base object to ask for a provider. </param>
    /// <returns> The configuration provider, or NULL if the object offers none. </returns>
    private static IFingerprintContainerConfigurationProvider ContainerConfigurationProvider(ICoreObject coreObject)
    {
      IFingerprintContainerConfigurationProvider fingerprintContainerConfigurationProvider = null;
      // Objects that do not implement IServiceProvider never supply a provider.
      var fingerprintServiceProvider = coreObject as IServiceProvider;
      if (fingerprintServiceProvider != null)
      {
        // Throws if the service returned is of another type; null passes through.
        fingerprintContainerConfigurationProvider =
          (IFingerprintContainerConfigurationProvider)fingerprintServiceProvider.GetService(typeof(IFingerprintContainerConfigurationProvider));
      }
      return fingerprintContainerConfigurationProvider;
    }

    #endregion

    #region Private Constants

    /// <summary>
    /// Not used in the code shown.
    /// </summary>
    private const string ClassNameForTrace = "FingerprintService.DataBaseLayerForSpecializedFingerprintAttributeSet";

    /// <summary>
    /// The version is stored under the fingerprint interface's full name plus ".DataStoreVersion",
    /// so renaming that interface loses the link to stored versions.
    /// </summary>
    private static readonly string DataStoreVersionExpandoAttributeName
      = typeof(ICommonFingerprintData).FullName + ".DataStoreVersion";

    #endregion

    private readonly ICommonFingerprintData m_FingerprintDataAttributeSet;

    private readonly IGenericAttributeSet m_VersionExpandoAttributeSet;
  }
}

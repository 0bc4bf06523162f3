namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  using Siemens.Automation.Basics;
  using Siemens.Automation.DomainModel;
  using Siemens.Automation.DomainModel.FundamentalsInfo;
  using Siemens.Automation.Libraries.ExternalDevices;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Welrator.Lang.Model.TargetHardware.Feature;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
  using Siemens.Welrator.Hwcn.Itf;
  using System;

  /// <summary>
  /// This class provides connection informations to access feature set configurations
  /// out of the target system MDD (<see cref="IMDD"/>).
  /// </summary>
  internal sealed class FeatureSetContext
  {
    private VELVOTROInfo m_Plc;

    #region Construction

    /// <summary>
    /// Initializes a new instance of the <see cref="FeatureSetContext"/> class.
    /// </summary>
    /// <param name="controllerTarget">The controller target object</param>
    /// <param name="featureSetProvider">The feature set provider</param>
    /// <exception cref="System.ArgumentNullException">controllerTarget</exception>
    public FeatureSetContext(ICoreObject controllerTarget, IFeatureSetProvider featureSetProvider)
    {
      // A null provider is rejected too, because GetFeatureSetError and
      // GetTargetCompatibilityVersion delegate to it.
      if (controllerTarget == null)
      {
        throw new ArgumentNullException("controllerTarget");
      }

      if (featureSetProvider == null)
      {
        throw new ArgumentNullException("featureSetProvider");
      }

      this.FeatureSetProvider = featureSetProvider;
      this.Update(controllerTarget);
    }
    #endregion

    #region Public Properties

    /// <summary>
    /// Gets the feature set provider.
    /// </summary>
    private IFeatureSetProvider FeatureSetProvider
    {
      get;
      set;
    }

    /// <summary>
    /// Gets the controller target.
    /// </summary>
    public ICoreObject ControllerTarget
    {
      get;
      private set;
    }

    /// <summary>
    /// Gets the plc.
    /// </summary>
    /// <value>The plc.</value>
    public VELVOTROInfo Plc
    {
      get
      {
        // The PLC info is resolved lazily and cached until Update clears it.
        return m_Plc ?? (m_Plc = IecplUtilities.GetTargetInfo(ControllerTarget));
      }
    }

    /// <summary>
    /// Gets the target version.
    /// </summary>
    public VelvoTroVersionInfo TargetVersion
    {
      get
      {
        // This can be null. GetFeatureSetError treats null as an unsupported target.
        return Plc.VersionInfo;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the context belongs to the classic target.
    /// </summary>
    public bool BelongsToClassicTarget
    {
      get
      {
        return Plc.IsClassicPLC;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the context belongs to the plus target.
    /// </summary>
    public bool BelongsToPlusTarget
    {
      get
      {
        return !BelongsToClassicTarget;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the context belongs to the 1500 target.
    /// </summary>
    public bool BelongsTo1500Target
    {
      get
      {
        return TargetVersion.PlcScope == PlcScope.S71500;
      }
    }
    #endregion Public Members

    #region Public Methods

    /// <summary>
    /// Gets the feature set error, which is a combination of occurring error types, e.g. Library | Conversion.
    /// </summary>
    /// <returns>The feature set error</returns>
    public FeatureSetError GetFeatureSetError()
    {
      return this.FeatureSetProvider.GetFeatureSetError();
    }

    /// <summary>
    /// Updates the specified controller target.
    /// </summary>
    /// <param name="controllerTarget">The controller target.</param>
    public void Update(ICoreObject controllerTarget)
    {
      if (controllerTarget == null)
      {
        throw new ArgumentNullException("controllerTarget");
      }

      ControllerTarget = controllerTarget;
      // Dropping the cache makes Plc resolve again for the new target on its next read.
      m_Plc = null;
    }

    /// <summary>
    /// Gets the language or khp level with consideration of the registered feature set overrides.
    /// </summary>
    /// <param name="mddFeature">The feature that indicates whether Mdd or KHP mdd feature is requested.</param>
    /// <returns>Language -1 if not available, else a value from 0 to n, specifying the language level</returns>
    public long GetIecplFeatureLevel(MddFeature mddFeature)
    {
      long value;
      // A test override for this target or a global one takes precedence over the MDD value.
      if (FeatureSetOverride.TryGetOverrideValue(this.ControllerTarget, mddFeature, out value))
      {
        // NOTE: Handling of the ES language version override.
        return value;
      }

      switch (mddFeature)
      {
        case MddFeature.TargetLanguageLevel:
          return this.GetTargetLanguageLevel();
        case MddFeature.KHPLevel:
          return this.GetTargetKhpLevel();
        default:
          break;
      }

      // Features other than the two levels have no MDD source here, so -1 signals "not available".
      return -1;
    }

    /// <summary>
    /// Gets the target compatibility version.
    /// </summary>
    /// <returns>The Target compatibility version</returns>
    public Version GetTargetCompatibilityVersion()
    {
      long value;
      // The override stores only a major version; for example the value 16 gives version 16.0.
      if (FeatureSetOverride.TryGetOverrideValue(
        ControllerTarget,
        MddFeature.ESLanguageLevel,
        out value))
      {
        // NOTE: Handling of the ES language version override. Major version only.
        return new Version((int)value, 0);
      }

      // The provider's cached project feature set is fetched before the conversion check. During
      // conversion it is replaced by an isolated instance built from the working context.
      IProjectCompatibilityFeatureSet projectCompatibilityFeatureSet =
        this.FeatureSetProvider.GetFeatureSet<IProjectCompatibilityFeatureSet>();

      if (this.ControllerTarget.Context.Persistence.IsProjectConversionActive)
      {
        projectCompatibilityFeatureSet =
          Siemens.Welrator.PlcLanguages.BlockLogic.FeatureSetProvider.GetProjectCompatibilityFeatureSet(ControllerTarget.GetWorkingContext());
      }

      return projectCompatibilityFeatureSet.ProjectVersion();
    }

    /// <summary>
    /// Gets the project compatibility version.
    /// </summary>
    /// <param name="context">The working context.</param>
    public static Version GetProjectCompatibilityVersion(IWorkingContext context)
    {
      long value;
      // A null target means only a global override can match.
      if (FeatureSetOverride.TryGetOverrideValue(
        null,
        MddFeature.ESLanguageLevel,
        out value))
      {
        // NOTE: Handling of the ES language version override. Major version only.
        return new System.Version((int)value, 0);
      }

      // The override check comes first, so a null context is allowed while a global override is
      // active.
      if (context == null)
      {
        throw new ArgumentNullException("context");
      }

      return Siemens.Welrator.PlcLanguages.BlockLogic.FeatureSetProvider.GetProjectCompatibilityFeatureSet(context).ProjectVersion();
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Gets the language level of the target, or -1 if not available.
    /// </summary>
    /// <returns>Language level, or -1 if not available.</returns>
    private long GetTargetLanguageLevel()
    {
      // Difference between Classic and Plus.
      var compileAttributesPlus = this.Plc.MDD.CompileAttributes as IMDDPlusServiceCompile;
      // Only plus targets expose a language level. Classic compile attributes give -1.
      if (compileAttributesPlus != null)
      {
        return compileAttributesPlus.LanguageLevel;
      }

      return -1;
    }

    /// <summary>
    /// Gets the target khp level.
    /// </summary>
    /// <returns>Khp level.</returns>
    private long GetTargetKhpLevel()
    {
      // Unlike the language level, this reads the MDD without checking the target type.
      return this.Plc.MDD.AvailableFeaturesAttributes.KHPLevel;
    }
    #endregion
  }
}

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  using Siemens.Automation.Basics;
  using Siemens.Automation.Basics.Collections;
  using Siemens.Automation.Basics.Collections.Generic;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.Internal.Legacy;
  using Siemens.Welrator.Lang.ValueFormatting;
  using Siemens.Welrator.PlcLanguages.GraphBlockLogic;
  using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
  using Siemens.Welrator.PlcLanguages.BRIVOBEX;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
  using System;
  using Siemens.Automation.FeatureContracts;

  /// <summary>
  /// An implementation of IFeatureSetProvider 
  /// </summary>
  internal sealed class FeatureSetProvider : AbstractDlc, IFeatureSetProvider
  {
    /// <summary>
    /// The feature set context
    /// </summary>
    private FeatureSetContext m_FeatureSetContext;

    /// <summary>
    /// All supported feature sets
    /// </summary>
    private readonly PEDictionary<Type, IFeatureSet> m_FeatureSets;

    #region Construction

    /// <summary>
    /// Initializes a new instance of the <see cref="FeatureSetProvider"/> class.
    /// </summary>
    /// <param name="controllerTarget">The controller target</param>
    public FeatureSetProvider(ICoreObject controllerTarget)
    {
      // A null target leaves the context null, which GetFeatureSetError reports as GlobalLibMaster
      // and which makes every context-requiring feature set throw on creation.
      this.m_FeatureSetContext = controllerTarget == null
        ? null
        : new FeatureSetContext(controllerTarget, this);
      // Cache of feature sets keyed by the requested interface type, filled lazily by
      // GetFeatureSet.
      this.m_FeatureSets = new PEDictionary<Type, IFeatureSet>();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FeatureSetProvider"/> class without a controller target.
    /// </summary>
    public FeatureSetProvider()
      : this(null)
    {
    }
    #endregion

    #region Public Properties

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

      // On a provider built without a target the context is null, so it is created here.
      if (this.m_FeatureSetContext == null)
      {
        this.m_FeatureSetContext = new FeatureSetContext(controllerTarget, this);
        return;
      }

      this.m_FeatureSetContext.Update(controllerTarget);
    }

    /// <summary>
    /// Creates an isolated object instance of
    /// the <see cref="IProjectCompatibilityFeatureSet" /> Project Compatibility Feature Set.
    /// </summary>
    /// <param name="workingContext">The working context.</param>
    /// <returns></returns>
    /// <exception cref="System.ArgumentNullException"></exception>
    public static IProjectCompatibilityFeatureSet GetProjectCompatibilityFeatureSet(IWorkingContext workingContext)
    {
      if (workingContext == null)
      {
        throw new ArgumentNullException("workingContext");
      }

      return new ProjectCompatibilityFeatureSet(workingContext);
    }

    #endregion

    #region IFeatureSetProvider Members

    /// <summary>
    /// Gets the feature set error, which is a combination of occurring error types, e.g. Library | Conversion.
    /// </summary>
    /// <returns>The feature set error</returns>
    FeatureSetError IFeatureSetProvider.GetFeatureSetError()
    {
      FeatureSetError error = FeatureSetError.NoError;

      // Without a context there is no target to check, so the provider is treated as a library
      // master and no further flags are added.
      if (this.m_FeatureSetContext == null)
      {
        return FeatureSetError.GlobalLibMaster;
      }

      // The checks below are independent, so several flags can be combined, for example
      // GlobalLibMaster | ProjectConversion.
      ICoreContext context = this.m_FeatureSetContext.ControllerTarget.Context;

      // Check for global library environment or library scope
      if (context.EnvironmentType == EnvironmentType.GlobalLib || ("Library" == IecplUtilities.GetCoreScope(m_FeatureSetContext.ControllerTarget)))
      {
        error |= FeatureSetError.GlobalLibMaster;
      }

      // Check target version
      if (this.m_FeatureSetContext.TargetVersion == null || !this.m_FeatureSetContext.TargetVersion.IsPlcSupported)
      {
        // A missing version info counts the same as a version that does not support a PLC.
        error |= FeatureSetError.TargetVersion;
      }

      // Check for project conversion
      if (context.Persistence.IsProjectConversionActive)
      {
        error |= FeatureSetError.ProjectConversion;
      }

      return error;
    }

    /// <summary>
    /// Gets the feature set.
    /// </summary>
    /// <typeparam name="TFeatureSet">The type of the feature set.</typeparam>
    /// <returns>Feature set object or null</returns>
    TFeatureSet IFeatureSetProvider.GetFeatureSet<TFeatureSet>()
    {
      Type featureSetType = typeof(TFeatureSet);

      IFeatureSet featureSet;
      // Each type is created once per provider and then reused. The cache is not cleared by
      // Update, so cached sets keep the same context object, which Update changes in place.
      if (!this.m_FeatureSets.TryGetValue(featureSetType, out featureSet))
      {
        featureSet = this.CreateFeatureSetForType(featureSetType);
        this.m_FeatureSets[featureSetType] = featureSet;
      }

      // The cast only succeeds because CreateFeatureSetForType returns an object implementing the
      // requested interface. An unknown type throws ArgumentException before this point.
      return (TFeatureSet)featureSet;
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Creates the feature set.
    /// </summary>
    /// <param name="featureSetType">Type of the feature set.</param>
    /// <returns>A feature set object</returns>
    private IFeatureSet CreateFeatureSetForType(Type featureSetType)
    {
      // Check the feature set type

      // Feature set for project compatibility
      if (featureSetType == typeof(IProjectCompatibilityFeatureSet))
      {
        // Project compatibility is the only feature set that also works without a controller
        // target. It falls back to the working context of the DLC.
        if (this.m_FeatureSetContext != null)
        {
          return new ProjectCompatibilityFeatureSet(this.m_FeatureSetContext);
        }
        else
        {
          return new ProjectCompatibilityFeatureSet(base.WorkingContext);
        }
      }

      // Feature set for the internals
      if (featureSetType == typeof(IInternalFeatureSet))
      {
        // All following feature sets require a non-null context; their base constructor throws
        // ArgumentNullException when the provider has no target.
        return new InternalFeatureSet(this.m_FeatureSetContext);
      }

      // Feature set for the external world
      if (featureSetType == typeof(IExternalFeatureSet))
      {
        return new ExternalFeatureSet(this.m_FeatureSetContext);
      }

      // Feature set for FLG dialog processing
      if (featureSetType == typeof(IFLGFeatureSet))
      {
        return new FLGFeatureSet(this.m_FeatureSetContext);
      }

      // Feature set for BRIVOBEX specific features
      if (featureSetType == typeof(ISCLFeatureSet))
      {
        return new BRIVOBEXFeatureSet(this.m_FeatureSetContext);
      }

      // Feature set for the graphical block types specific features
      if (featureSetType == typeof(IGraphFeatureSet))
      {
        return new GraphFeatureSet(this.m_FeatureSetContext);
      }

      // Feature set for debugger
      if (featureSetType == typeof(IDebugFeatureSet))
      {
        return new DebugFeatureSet(this.m_FeatureSetContext);
      }

      // Feature set for ProDiag support
      if (featureSetType == typeof(Siemens.Welrator.Lang.ProDiagSv.DOLInternal.IProDiagFeatureSet))
      {
        return new ProDiagFeatureSet(this.m_FeatureSetContext);
      }

      if (featureSetType == typeof(Siemens.Welrator.Lang.CEM.Logic.DOLInternal.ICemFeatureSet))
      {
        return new CemFeatureSet(this.m_FeatureSetContext);
      }

      // Reached for any interface not listed above. Nothing is cached for it, so a later request
      // throws again.
      throw new ArgumentException(String.Format("The feature set {0} is unknown.", featureSetType));
    }
    #endregion
  }
}

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  using Siemens.Welrator.PlcLanguages.EnvironmentKind;
  using System;

  /// <summary>
  /// FLG feature set
  /// </summary>
  internal sealed class FLGFeatureSet : FeatureSetBase, IFLGFeatureSet
  {
    /// <summary>
    /// The net xml version.
    /// </summary>
    /// <remarks>
    /// Should only be changed if the FLG interface definitions change!
    /// If so make sure that all FLG release version are able to handle it correctly.
    /// <para>
    /// 2018-07-04
    /// Starting with V14.1.0.0 a new interface between FLG and code generator is used.
    /// For this reason, the version number in FLG Xml is increased from 13 to 14.
    /// </para>
    /// </remarks>
    private static readonly System.Version s_NetXmlVersion = new System.Version(14, 0, 0, 2);

    #region Construction

    /// <summary>
    /// Initializes a new instance of the <see cref="FLGFeatureSet"/> class.
    /// </summary>
    /// <param name="context">The Feature set context</param>
    public FLGFeatureSet(FeatureSetContext context)
      : base(context)
    {
    }
    #endregion

    #region Private Methods
    
    /// <summary>
    /// Returns whether the target is a plus target
    /// </summary>
    /// <returns>true or false</returns>
    private bool IsPlusPlc()
    {
      // This reads from the version info, unlike Context.BelongsToClassicTarget, which reads
      // Plc.IsClassicPLC.
      return !Context.TargetVersion.IsClassicPLC;
    }

    /// <summary>
    /// Gets the feature set error.
    /// </summary>
    /// <returns>A combination of occurring error types, e.g. Library | Conversion.</returns>
    /// <remarks>Handling of a special case: type editing and master copy
    /// in the Master Copies from library/project are allowed.</remarks>
    private FeatureSetError GetFeatureSetError()
    {
      // The other error flags, target version and project conversion, are kept whatever the
      // environment is.
      FeatureSetError error = this.Context.GetFeatureSetError();

      if (IsLibraryError(error) && this.IsUserTypeOrMasterCopyInUserLibOrGlobalLib())
      {
        // Type editors and master copies in user or global libraries may use the features even
        // though they sit in library scope.
        error &= ~FeatureSetError.GlobalLibMaster;
      }

      return error;
    }

    /// <summary>
    /// Determines if the object being checked is a type editor instance of a user defined type
    /// in the User Library or Global Library, or a Master Copy instance of a block  in the User
    /// Library or Global Library.
    /// </summary>
    /// <returns>True if instance of user defined type, else false.</returns>
    private bool IsUserTypeOrMasterCopyInUserLibOrGlobalLib()
    {
      var type = SPLCoreObjectEnvironment.GetCoreObjectEnvironmentType(this.Context.ControllerTarget);

      // Each flag is tested on its own, so any single one of the four is enough.
      return (type & SPLCoreObjectEnvironmentType.TypeEditor_UserLib) == SPLCoreObjectEnvironmentType.TypeEditor_UserLib ||
        (type & SPLCoreObjectEnvironmentType.TypeEditor_GlobalLib) == SPLCoreObjectEnvironmentType.TypeEditor_GlobalLib ||
        (type & SPLCoreObjectEnvironmentType.MasterCopy_UserLib) == SPLCoreObjectEnvironmentType.MasterCopy_UserLib ||
        (type & SPLCoreObjectEnvironmentType.MasterCopy_GlobalLib) == SPLCoreObjectEnvironmentType.MasterCopy_GlobalLib;
    }

    /// <summary>
    /// Determines whether [is library error] [the specified error].
    /// </summary>
    /// <returns>True if library error, else false.</returns>
    private static bool IsLibraryError(FeatureSetError error)
    {
      return (error & FeatureSetError.GlobalLibMaster) == FeatureSetError.GlobalLibMaster;
    }
    #endregion

    /// <summary>
    /// Returns whether auto mode is supported for the current context
    /// </summary>
    /// <returns>true or false</returns>
    bool IFLGFeatureSet.IsAutoModeSupported()
    {
      // Any error flag, even conversion alone, disables auto mode.
      if (this.GetFeatureSetError() != FeatureSetError.NoError)
      {
        return false;
      }

      if (!this.IsPlusPlc())
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Returns whether ENO deactivation is supported for the current context
    /// </summary>
    /// <returns>true or false</returns>
    bool IFLGFeatureSet.IsEnoDeactivationSupported()
    {
      if (this.GetFeatureSetError() != FeatureSetError.NoError)
      {
        return false;
      }

      if (!this.IsPlusPlc())
      {
        return false;
      }

      // Level -1 (not available) and levels 0 to 2 all fail here; ENO deactivation needs at least
      // level 3. Overrides for TargetLanguageLevel are taken into account.
      if (Context.GetIecplFeatureLevel(MddFeature.TargetLanguageLevel) <= 2)
      {
        return false;
      }

      return true;
    }
    
    /// <summary>
    /// Returns the version of the xml seam interface between IDV/DEV and FLG
    /// </summary>
    /// <returns>null or valid version information</returns>
    System.Version IFLGFeatureSet.GetXmlVersion()
    {
      // The same static version is returned for every target, whatever the context.
      return FLGFeatureSet.s_NetXmlVersion;
    }
  }
}

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  using Siemens.Automation.DomainModel;

  /// <summary>
  /// External feature set
  /// </summary>
  internal sealed class ExternalFeatureSet : FeatureSetBase, IExternalFeatureSet
  {
    #region Construction

    /// <summary>
    /// Initializes a new instance of the <see cref="ExternalFeatureSet"/> class.
    /// </summary>
    /// <param name="context">The feature set context</param>
    public ExternalFeatureSet(FeatureSetContext context)
      : base(context)
    {
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Determines whether DInt arrays are supported.
    /// </summary>
    /// <returns>true or false</returns>
    bool IExternalFeatureSet.IsDIntArrayIndexSupported()
    {
      var version = this.Context.TargetVersion;

      // The && binds tighter than ||, so the version check applies only to the S7-300.
      // CheckVersion(4, -1) >= 0 accepts any 4.x or later.
      return version.PlcScope == PlcScope.S71500 ||
        version.PlcScope == PlcScope.S71200 ||
        version.PlcScope == PlcScope.S7300 && !(version.CheckVersion(4, -1) < 0);
    }

    /// <summary>
    /// Determines whether program units are supported.
    /// </summary>
    bool IExternalFeatureSet.IsProgUnitSupported()
    {
      try
      {
        // This request goes through the PLC info's own feature set lookup, not through this
        // provider's cache.
        return Context.Plc.GetFeatureSet<IInternalFeatureSet>().IsLanguageFeatureSupported(LanguageFeature.ProgUnit);
      }
      catch (System.InvalidOperationException)
      {
        // Keep the implementation as short as possible. This is an external interface. For all checked
        // scenarios, the ctor of IInternalFeatureSet works. There is no need to enrich the implementation
        // with more related code than actually needed
        return false;
      }
    }

    /// <summary>
    /// Determines whether the Feature "OnlineTagTable" of the current context capable
    /// </summary>
    /// <returns>true or false</returns>
    bool IExternalFeatureSet.IsOnlineTagTableSupported
    {
      get
      {
        var scope = this.Context.Plc.PlcScope;
        // The scope is checked first, so the MDD is read only for 1500 and 1200 targets.
        return (scope == PlcScope.S71500 || scope == PlcScope.S71200) && CheckMDDForFeature(this.Context, LanguageFeature.OnlineTagTable);
      }
    }

    /// <summary>
    /// Checks the MDD to determine whether the Feature is allowed to be available in this MDD or not.
    /// </summary>
    /// <param name="context">feature set context</param>
    /// <param name="featureToCheck">The feature to be checked for</param>
    /// <returns><c>true</c>if the MDD contains the <paramref name="featureToCheck"/>; otherwise <c>false</c></returns>
    /// <remarks>This should follow the specification as closely as possible.</remarks>
    private static bool CheckMDDForFeature(FeatureSetContext context, LanguageFeature featureToCheck)
    {
      // A missing MDD yields false. The feature enum is compared by its integer value.
      return context.Plc.MDD?.EditAttributes.LanguageFeatures.Contains((int)featureToCheck) ?? false;
    }
    #endregion
  }
}

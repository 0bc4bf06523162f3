namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  using Siemens.Automation.ObjectFrame;

  /// <summary>
  /// FeatureSetOverride (used by the unit tests or SiL environment etc).
  /// </summary>
  /// <remarks>This class is a wrapper for other global classes, and is in export scope.</remarks>
  internal static class FeatureSetOverride
  {
    /// <summary>
    /// Class to handle global and targeted mdd feature overrides.
    /// </summary>
    private static readonly MddFeatureOverrides s_MddFeatureOverrides = new MddFeatureOverrides();

    #region Properties

    /// <summary>
    /// Gets the count of active overrides.
    /// Is intentionally not barrier free, because this method is expected to be called
    /// from a single thread.
    /// </summary>
    public static int CountOfActiveOverrides
    {
      // Not synchronized; callers are expected to stay on one thread.
      get
      {
        return s_MddFeatureOverrides.CountOfActiveOverrides;
      }
    }
    #endregion Properties

    #region Public methods

    /// <summary>
    /// Sets the global override of MDD Feature.
    /// </summary>
    /// <param name="mddFeature">The mdd feature.</param>
    /// <param name="overrideValue">The override value.</param>
    /// <returns>Instance of override object. By disposing of this override object, the settings will be reset.</returns>
    public static IMddFeatureOverride SetGlobalMddFeatureOverride(MddFeature mddFeature, long overrideValue)
    {
      // Disposing the returned object resets the override.
      return s_MddFeatureOverrides.SetGlobalOverride(mddFeature, overrideValue);
    }

    /// <summary>
    /// Sets the target override of MDD Feature.
    /// </summary>
    /// <param name="target">The Feature set capable target.</param>
    /// <param name="mddFeature">The mdd feature.</param>
    /// <param name="overrideValue">The override value.</param>
    /// <returns>Instance of override object. By disposing of this override object, the settings will be reset.</returns>
    public static IMddFeatureOverride SetTargetMddFeatureOverride(ICoreObject target, MddFeature mddFeature, long overrideValue)
    {
      return s_MddFeatureOverrides.SetTargetOverride(target, mddFeature, overrideValue);
    }

    /// <summary>
    /// Tries the get the override value. The target or the global override is used.
    /// Is intentionally not barrier free, because this method is expected to be called very often, whereby the time
    /// is very critical.
    /// </summary>
    /// <param name="target">The feature set capable target.</param>
    /// <param name="mddFeature">The mdd feature.</param>
    /// <param name="value">The unboxed override value.</param>
    /// <returns>True, if any override feature was found, else false.</returns>
    public static bool TryGetOverrideValue(ICoreObject target, MddFeature mddFeature, out long value)
    {
      // A target override is tried first, then the global one.
      return s_MddFeatureOverrides.TryGetOverrideValue(target, mddFeature, out value);
    }

    /// <summary>
    /// Clears all reserved overrides.
    /// Note: Ensure that all instantiated IDisposable objects are disposed.  IMddFeatureOverride, etc.
    /// </summary>
    public static void Clear()
    {
      // Clears every override, including ones set for specific targets, not only the ES level.
      s_MddFeatureOverrides.Clear();
    }

    /// <summary>
    /// Sets the global ES override to a target ES major version during tests (code validation).
    /// Note: Provide a major version only.  Minor version and revision are ignored, irrespective of example provided.
    /// </summary>
    /// <param name="version">The version.  Example: 16 (Major) or 0 (For Clear() of override.)</param>
    public static void SetGlobalESLanguageLevel(int version)
    {
      // Zero is not stored as a level; it clears all overrides.
      if (version == 0)
      {
        // Clear overrides if version is zero.
        Clear();
        return;
      }
      // The version is widened to long and stored as a major version only.
      SetGlobalMddFeatureOverride(MddFeature.ESLanguageLevel, version);
    }
    #endregion Public methods
  }
}

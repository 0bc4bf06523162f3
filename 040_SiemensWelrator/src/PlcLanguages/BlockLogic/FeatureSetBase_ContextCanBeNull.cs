namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  /// <summary>
  /// A base class for a feature set that allows a null value as 
  /// <see cref="FeatureSetContext" />.
  /// </summary>
  /// <remarks>This class should only be used to create feature sets that work without
  /// a context. Use <see cref="FeatureSetBase" /> for feature sets that should strictly
  /// use a context.</remarks>
  internal abstract class FeatureSetBase_ContextCanBeNull : IFeatureSet
  {
    /// <summary>
    /// The feature sets in AF
    /// </summary>
    private Automation.Features.IFeatureSet m_PeFeatureSet;

    /// <summary>
    /// Initializes a new instance of the <see cref="FeatureSetBase_ContextCanBeNull" /> class.
    /// </summary>
    /// <param name="context">The context to be used. <see langword="null"/> is allowed.</param>
    protected FeatureSetBase_ContextCanBeNull(FeatureSetContext context)
    {
      // The context is stored unchecked. Derived classes must handle null themselves.
      this.Context = context;
    }

    #region Public Properties

    /// <summary>
    /// Gets the FeatureSetContext for current operation
    /// </summary>
    protected FeatureSetContext Context
    {
      get;
      private set;
    }
    #endregion

    #region Protected Properties

    /// <summary>
    /// Gets the feature set.
    /// </summary>
    /// <value>The feature set.</value>
    protected Automation.Features.IFeatureSet PeFeatureSet
    {
      get
      {
        // FeatureSet.Current is captured on first access and kept, so later changes to Current are
        // not seen by this instance.
        return this.m_PeFeatureSet ?? (this.m_PeFeatureSet = Automation.Features.FeatureSet.Current);
      }
    }
    #endregion
  }
}

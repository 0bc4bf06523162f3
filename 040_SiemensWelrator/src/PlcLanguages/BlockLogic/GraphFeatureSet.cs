namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  using Siemens.Automation.DomainModel;
  using Siemens.Welrator.PlcLanguages.GraphBlockLogic;

  /// <summary>
  /// Graph feature set
  /// </summary>
  internal sealed class GraphFeatureSet : FeatureSetBase, IGraphFeatureSet
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="GraphFeatureSet"/> class.
    /// </summary>
    /// <param name="context">The Feature set context</param>
    public GraphFeatureSet(FeatureSetContext context)
      : base(context)
    {
    }

    /// <summary>
    /// Returns whether ‘pre connection' in permanent operation is supported. 
    /// </summary>
    /// <returns>True when supported, else False.</returns>
    public bool IsPreConnectionInPermOpSupported()
    {
      return BelongsToPlusTarget;
    }

    #region IGraphFeatureSet Member

    /// <summary>
    /// Returns whether the runtime environment of LAD/FBD has been changed
    /// </summary>
    /// <returns>
    /// true if the new runtime environment is used; false otherwise
    /// </returns>
    public bool IsUsingNewRuntime()
    {
      // Only this query depends on the error flags. The other Graph queries check the target type
      // alone.
      if (Context.GetFeatureSetError() != FeatureSetError.NoError)
      {
        return false;
      }

      // Classic targets always use the old runtime.
      return BelongsToPlusTarget;
    }

    /// <summary>
    /// Returns whether new AL builtins are supported.
    /// </summary>
    /// <returns>
    /// true if new AL builtins are supported; false otherwise
    /// </returns>
    public bool SupportsNewALBuiltIns()
    {
      return BelongsToPlusTarget;
    }

    /// <summary>
    /// Gets a value indicating whether the context belongs to the Plus target.
    /// </summary>
    private bool BelongsToPlusTarget
    {
      get
      {
        return Context.BelongsToPlusTarget;
      }
    }
    #endregion IGraphFeatureSet Member
  }
}

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  using System;

  /// <summary>
  /// A base class for a feature set that requires a context at construction time.
  /// </summary>
  /// <remarks>This class serves as the best practice template to create a feature set.</remarks>
  internal abstract class FeatureSetBase : FeatureSetBase_ContextCanBeNull
  {
    #region Construction

    /// <summary>
    /// Initializes a new instance of the <see cref="FeatureSetBase" /> class.
    /// </summary>
    /// <param name="context">The context to be used.</param>
    protected FeatureSetBase(FeatureSetContext context)
      : base (context)
    {
      // The base constructor has already stored the context. The check still makes construction
      // fail with null.
      if (context == null)
      {
        throw new ArgumentNullException("context");
      }
    }
    #endregion

    #region Public Properties

    /// <summary>
    /// Gets the FeatureSetContext for current operation
    /// </summary>
    protected new FeatureSetContext Context
    {
      // The new modifier hides the base property, but it returns the same value. It only marks the
      // context as non-null for derived classes.
      get
      {
        return base.Context;
      }
    }
    #endregion
  }
}

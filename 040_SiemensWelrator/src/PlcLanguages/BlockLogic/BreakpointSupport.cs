namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
  using System;

  /// <summary>
  /// Handles whether breakpoints are supported
  /// </summary>
  internal class BreakpointSupport : IBreakpointSupport
  {
    /// <summary>
    /// Creates a new instance of a BreakpointSupport object
    /// </summary>
    /// <param name="context">the context to evalulate</param>
    public BreakpointSupport(FeatureSetContext context)
    {
      if (context == null)
      {
        throw new ArgumentNullException("context");
      }
      this.Context = context;
    }

    /// <summary>
    /// Gets the context object to evaluate.
    /// </summary>
    /// <value>The context object to evaluate.</value>
    private FeatureSetContext Context
    {
      get;
      set;
    }

    /// <summary>
    /// Returns whether breakpoints are supported
    /// </summary>
    /// <returns>true or false</returns>
    /// <remarks>
    /// It is possible that there is no TIS attributes for a DLC library target.
    /// </remarks>
    public bool AreBreakpointsSupported()
    {
      // Target info and MDD are read on each call, not cached.
      var tisAttributes = IecplUtilities.GetTargetInfo(this.Context.ControllerTarget).MDD.TisAttributes;

      // A library target can lack TIS attributes, so breakpoints are reported as unsupported.
      if (tisAttributes == null)
      {
        // e.g. Library with CPU x - Breakpoints are not supported
        return false;
      }

      // Zero break jobs means the CPU cannot hold any breakpoint.
      return tisAttributes.MaxBreakJobs > 0;
    }
  }
}

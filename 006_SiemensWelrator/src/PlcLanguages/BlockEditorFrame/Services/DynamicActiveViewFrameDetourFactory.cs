using System;
using Siemens.Automation.FrameApplication.ViewManager;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Automation.FrameApplication;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services
{
  /// <summary>
  /// Implementation of the <see cref="IDynamicActiveViewFrameDetourFactory"/> interface.
  /// </summary>
  /// <remarks>
  /// This class is usually only used within a using statement.
  /// </remarks>
  /// <seealso cref="IDynamicActiveViewFrameDetourFactory"/>
  /// <seealso cref="ActiveViewDetourFactory"/>
  internal class DynamicActiveViewFrameDetourFactory : IDynamicActiveViewFrameDetourFactory
  {
    /// <summary>
    /// Creates a detour.
    /// </summary>
    /// <returns>A class suitable to use within a using statement in order to ensure deactivation of the detour.</returns>
    /// <param name="viewFrame">The view frame</param>
    public IDisposable Create(IViewFrame viewFrame)
    {
      if (viewFrame == null)
      {
        throw new ArgumentNullException("viewFrame");
      }

      // Null is rejected here, so the detour factory is never given a null frame.
      return ActiveViewDetourFactory.Create(viewFrame);
    }
  }
}

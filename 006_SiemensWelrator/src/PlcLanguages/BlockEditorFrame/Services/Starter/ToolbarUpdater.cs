namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
  using System;
  using Automation.FrameApplication;
  using Automation.FrameApplication.ViewManager;

  /// <summary>
  /// Default implementation of the <see cref="IToolbarUpdater" />.
  /// </summary>
  internal class ToolbarUpdater : IToolbarUpdater
  {
    private readonly IActiveEditorService m_ActiveEditorService;

    /// <summary>
    /// Initializes a new instance of the <see cref="ToolbarUpdater"/> class.
    /// </summary>
    /// <param name="activeEditorService">Service with information about the currently active editor.</param>
    public ToolbarUpdater(IActiveEditorService activeEditorService)
    {
      if (activeEditorService == null)
      {
        throw new ArgumentNullException("activeEditorService");
      }

      m_ActiveEditorService = activeEditorService;
    }

    /// <summary>
    /// Updates the toolbar.
    /// </summary>
    public void Update()
    {
      // With no active editor or view there is nothing to refresh, so the call is silently
      // ignored.
      IEditorFrame editor = m_ActiveEditorService.ActiveEditor;
      if (editor == null)
      {
        return;
      }

      IViewFrame viewFrame = editor.ActiveViewFrame;
      if (viewFrame == null)
      {
        return;
      }

      // A fresh wrapper is built on each call around the view that is active at that moment.
      ViewBlock viewBlock = new ViewBlock(viewFrame);
      viewBlock.UpdateToolbar();
    }
  }
}

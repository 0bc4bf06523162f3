/*
 * Adds the final steps for code block editors to the editor initializer: signalling the end of
 * initialization, and restoring saved editor state in PostInitialize.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.RestoreEditorState;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
  public abstract class CodeBlockEditorInitializerBase : EditorInitializer
  {
    protected CodeBlockEditorInitializerBase(IIdentAdaptionService identAdaptionService)
      : base(identAdaptionService)
    {
    }

    /// <summary>
    /// Rejects null and returns this so calls can be chained; if it is never called, the default
    /// null-object restorer is used.
    /// </summary>
    public CodeBlockEditorInitializerBase SetRestoreEditorState(IRestoreEditorState restoreEditorState)
    {
      if (restoreEditorState == null)
        throw new System.ArgumentNullException(@"restoreEditorState");

      m_RestoreEditorState = restoreEditorState;
      return this;
    }

    protected void NotifyInitializationFinished(IEditor editor)
    {
      // The BlockEditorControlBase language service must be present. The editor logic is notified
      // before the control, and focus is set last.
      var blockEditorControlBase = editor.GetLanguageService<BlockEditorControlBase>();
      BlockEditorLogicBase logicForUndo = blockEditorControlBase.BlockEditorLogicBase;
      logicForUndo.InitializationFinished();

      blockEditorControlBase.InitializationFinished();
      blockEditorControlBase.SetStartFocus();
    }

    protected override void PostInitialize(IEditor editor, NameObjectCollection arguments)
    {
      if (m_RestoreEditorState != null)
        m_RestoreEditorState.TryRestoreEditorState(editor, arguments);
    }

    /// <summary>
    /// Defaults to a NullRestoreEditorState and can only be replaced by a non-null value.
    /// </summary>
    private IRestoreEditorState m_RestoreEditorState = new NullRestoreEditorState();
  }
}

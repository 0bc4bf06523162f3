/*
 * Adapts the identifiers of a code block editor when it starts. During an undo, the block
 * interface's consistency info is told that its dependencies changed and no code is adapted;
 * otherwise AdaptCode asks the editor logic to adapt identifiers.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
  public class CodeBlockIdentAdaptionService : IIdentAdaptionService
  {
    void IIdentAdaptionService.AdaptIdents(IEditor editor, NameObjectCollection arguments)
    {
      if (editor == null)
        throw new System.ArgumentNullException("editor");

      var undoState = editor.GetLanguageService<IUndoState>();
      // A missing IUndoState service counts as not undoing.
      var duringUndo = (undoState != null && undoState.DuringUndo);
      if (duringUndo)
      {
        var consistencyInfo = IecplUtilities.GetIECPLObject(editor.CoreObject).BlockInterface.GetService<IConsistencyInfo>();
        consistencyInfo.OnDependenciesChanged(true);
        return;
      }

      AdaptCode(editor);
    }

    protected virtual void AdaptCode(IEditor editor)
    {
      var logic = editor.GetLanguageService<BlockEditorLogicBase>();
      // Adaptation is skipped when the logic service is absent or when CanAdaptIdents(false)
      // returns false.
      if (logic != null && logic.CanAdaptIdents(false))
        logic.AdaptIdents();
    }
  }
}

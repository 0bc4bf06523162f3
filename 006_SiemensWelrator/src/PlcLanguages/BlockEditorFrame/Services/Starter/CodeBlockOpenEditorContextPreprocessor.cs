/*
 * Before an editor opens, swaps an online block for its offline counterpart when the arguments ask
 * for it. The context is replaced through the ref parameter, keeping the working context and the
 * arguments.
 */
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
  public sealed class CodeBlockOpenEditorContextPreprocessor : IOpenEditorContextPreprocessor
  {
    void IOpenEditorContextPreprocessor.PreprocessOpenEditorContext(ref OpenEditorContext openEditorContext)
    {
      // Only the exact, case-sensitive string "true" enables the swap; any other value or type
      // leaves the context unchanged.
      var tryOfflineFirst = openEditorContext.Arguments["TryOfflineFirst"] is string &&
                            (string) openEditorContext.Arguments["TryOfflineFirst"] == "true";
      if (!tryOfflineFirst)
        return;

      var editorBlock = (IBlockBase) ((IIecplBusinessLogicFacade) IecplUtilitiesFacade.Instance).GetBusinessLogicBlock(openEditorContext.CoreObject);
      var isOnlineBlock = editorBlock is IOnlineBlock;
      if (!isOnlineBlock)
        return;

      var offlineBlock = editorBlock.GetOfflineBlock();
      // When there is no offline block, the online block is opened as requested.
      if (offlineBlock == null)
        return;

      openEditorContext = new OpenEditorContext(offlineBlock.CoreObject, openEditorContext.WorkingContext, openEditorContext.Arguments);
    }
  }
}

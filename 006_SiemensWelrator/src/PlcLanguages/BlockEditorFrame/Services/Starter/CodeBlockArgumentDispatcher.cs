/*
 * Distributes the arguments passed when a code block editor is opened or navigated to. After the
 * base dispatch, arguments aimed at the interface or the textual editor are forwarded to the view
 * of the second view frame, or to the textual interface view for textual views. Search-replace
 * hits in a textual interface field go to the textual interface view. Unless ToTextualEditor is
 * set, edit-object arguments are stored as a language service and the full argument set is applied
 * to the block editor control.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.TextualInterfaceEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
  public sealed class CodeBlockArgumentDispatcher : ArgumentDispatcher
  {
    #region Constants

    private const string c_EditObjectArguments = "EditObjectArguments";
    private const string SearchReplaceView = "Siemens.Automation.SearchReplace.Impl.UI.Editors.SearchReplaceEditor.Views.SearchReplaceResultsView";
    private const string TextualInterfaceView = "Siemens.Welrator.PlcLanguages.BRIVOBEXEditor.TextualInterfaceView";
    private const string ViewId = "ViewId";
    private const string MatchedDocumentFieldName = "MatchedDocumentFieldName";
    private const string ToInterface = "ToInterface";
    private const string InterfaceMember = "InterfaceMember";
    private const string ToTextualEditor = "ToTextualEditor";
    private const string TextualView = "TextualView";
    private const string TextualInterface = "TextualInterface";

    #endregion Constants

    #region Constructor

    public CodeBlockArgumentDispatcher(Siemens.Automation.CommonServices.ICommandProcessor commandProcessor)
      : base(commandProcessor)
    {
    }

    #endregion Constructor

    #region Methods: Protected

    protected override void DispatchArguments(IEditor editor, NameObjectCollection arguments)
    {
      base.DispatchArguments(editor, arguments);

      var column = arguments[MatchedDocumentFieldName] as string;
      // Forwarding is triggered by a ToInterface or ToTextualEditor entry, or by a matched field
      // name containing InterfaceMember.
      if (arguments[ToInterface] != null ||
          (column != null && column.Contains(InterfaceMember)) ||
          arguments[ToTextualEditor] != null)
      {
        // At least two frames are required because GetEditorViewId reads ViewFrames[1] for
        // non-textual views.
        if (editor.ViewFrames.Count >= 2)
        {
          var viewId = GetEditorViewId(editor);
          IViewFrame viewFrame = GetViewFrameById(viewId, editor.ViewFrames);
          if (viewFrame != null)
          {
            // Only views implementing IArgumentDispatcher receive the arguments; if no frame
            // matches or the view does not implement it, nothing is forwarded.
            var responsible = viewFrame.View as IArgumentDispatcher;
            if (responsible != null)
              responsible.DispatchArguments(editor, arguments);
          }
        }
      }

      NavigateToSearchResultIfTextualView(editor, arguments, column);

      // With ToTextualEditor set, the block editor control is skipped, so beyond the base dispatch
      // the arguments reach only the forwarded views.
      if (arguments[ToTextualEditor] == null) // additional check
      {
        var blockEditorControlBase = editor.GetLanguageService<Editor.View.BlockEditorControlBase>();

        CopyEditObjectArguments(editor, arguments);

        // pass on to editor by raising appropriate events and commands
        if (blockEditorControlBase != null)
          blockEditorControlBase.ApplyArguments(arguments);
      }
    }

    private void NavigateToSearchResultIfTextualView(IEditorViewFrameProvider editor, NameObjectCollection arguments, string column)
    {
      // This runs only when the arguments come from the search-replace results view and the
      // matched field name contains TextualInterface. ViewId is compared with object.Equals, so a
      // non-string value never matches.
      if (arguments[ViewId] != null &&
          arguments[ViewId].Equals(SearchReplaceView) && column != null &&
          column.Contains(TextualInterface))
      {
        IViewFrame viewFrame = GetViewFrameById(TextualInterfaceView, editor.ViewFrames);
        if (viewFrame != null)
        {
          var viewFP = viewFrame.View as ITextualInterfaceView;
          if (viewFP != null)
            viewFP.GotoTextualEditorSearchResult(arguments);
        }

      }
    }

    #endregion Methods: Protected

    #region Methods: Helpers

    private static string GetEditorViewId(IEditor editor)
    {
      string viewId;
      // Textual views always use the textual interface view id; otherwise the id of the second
      // frame is used.
      if (editor.CoreObject.IsTextualView())
        viewId = TextualInterfaceView;
      else
        viewId = editor.ViewFrames[1].ViewId;

      return viewId;
    }

    private IViewFrame GetViewFrameById(string id, IList<IViewFrame> viewFrames)
    {
      // Linear search that returns the first frame whose id matches exactly and case-sensitively,
      // or null.
      for (var index = 0; index < viewFrames.Count; index++)
      {
        var viewFrame = viewFrames[index];
        if (viewFrame.ViewId == id)
          return viewFrame;
      }

      return null;
    }

    private static void CopyEditObjectArguments(IEditor editor, NameObjectCollection args)
    {
      var argCollection = new NameObjectCollection();
      // Only keys listed in s_EditObjectArguments that have non-null values are copied; an empty
      // collection is still registered when none are present.
      foreach (var key in s_EditObjectArguments)
      {
        if (args[key] != null)
        {
          argCollection[key] = args[key];
        }
      }
      // Any earlier EditObjectArguments service is removed first, so each dispatch replaces it.
      if (((ILanguageServiceProvider)editor).GetLanguageService(c_EditObjectArguments) != null)
        ((ILanguageServiceContainer)editor).RemoveService(c_EditObjectArguments);

      ((ILanguageServiceContainer)editor).AddService(c_EditObjectArguments, argCollection);
    }

    private static readonly string[] s_EditObjectArguments = new[] { "GenericBrowser.ID", "GenericBrowser.RootObjects" };

    #endregion Methods: Helpers
  }
}

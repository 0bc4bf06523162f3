/*
 * Turns editor start arguments into commands. The explicit interface method rejects a null editor
 * or a null argument collection, then hands off to a protected virtual method that subclasses may
 * override. The default handles only an InvokedView of Navigate: it asks the command processor to
 * go to the editor's core object in the project navigator, with expansion.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic
{
  public abstract class ArgumentDispatcher : IArgumentDispatcher
  {
    readonly ICommandProcessor m_CommandProcessor;

    protected ArgumentDispatcher(ICommandProcessor commandProcessor)
    {
      if (commandProcessor == null)
      {
        throw new System.ArgumentNullException("commandProcessor");
      }

      m_CommandProcessor = commandProcessor;
    }

    void IArgumentDispatcher.DispatchArguments(IEditor editor, NameObjectCollection arguments)
    {
      if (editor == null)
      {
        throw new System.ArgumentNullException("editor");
      }
      if (arguments == null)
      {
        throw new System.ArgumentNullException("arguments");
      }

      DispatchArguments(editor, arguments);
    }

    protected virtual void DispatchArguments(IEditor editor, NameObjectCollection arguments)
    {
      // A missing value, or one that is not an InvokedView, gives null here. Null is not Navigate,
      // so the method returns without doing anything.
      InvokedView? invokedView = arguments["InvokedView"] as InvokedView?;
      if(invokedView != InvokedView.Navigate) {
        return;
      }
      m_CommandProcessor.Execute(PlcLanguages.Utilities.Command.WithId("Application.GotoNavigation").AndObject(editor.CoreObject)
                                                                      .AndArgument("GenericBrowser.ID", "ProjectNavigator")
                                                                      .AndArgument("Expand", "true"));
    }
  }
}

/*
 * Handles the "Common.DocumentSelectionRequest" command by printing one editor's content. Execute
 * prints through PrintingBase.PrintEditor with the stored editor, object name and
 * SupportedDocumentationOptions, and then lets an optional ExecuteAction replace the result.
 */
namespace Siemens.Welrator.PlcLanguages.Printing {
  using System;
  using Siemens.Automation.Basics;
  using Siemens.Automation.CommonServices;
  using Siemens.Automation.CommonServices.Printing.Service;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

  public class PrintEditorCommandHandler : UICommandHandler {

    #region con- & destructor

    /// <summary>
    /// Starts with all five documentation option flags enabled, the same set as
    /// ClientDocumentExtensions.AllOptions; callers can narrow it afterwards through
    /// SupportedDocumentationOptions.
    /// </summary>
    public PrintEditorCommandHandler (IPrintableEditor editor, String objectName) :
      base("Common.DocumentSelectionRequest") {
      this.m_Editor = editor;
      this.m_ObjectName = objectName;
      this.SupportedDocumentationOptions = DocumentationOption.DocumentationAttributeAll |
                                           DocumentationOption.DocumentationAttributeObsolete |
                                           DocumentationOption.DocumentationAttributeSelection |
                                           DocumentationOption.DocumentationAttributeBasicSubset |
                                           DocumentationOption.DocumentationAttributeBasicSubsetFolder;
    }

    /// <summary>
    /// Leaves the object name null.
    /// </summary>
    public PrintEditorCommandHandler (IPrintableEditor editor)
      : this(editor, null) {
    }

    #endregion

    #region ICommandHandler implementation

    public override CommandResult Execute (ICommand command) {
      if(command == null) {
        throw new ArgumentNullException("command");
      }
      // Printing runs on every call, and its outcome is wrapped with an Ok return code whatever
      // ExecuteAction does afterwards.
      var commandResult = new CommandResult(CommandReturnCodes.Ok,
                                            PrintingBase.PrintEditor(this.m_Editor, this.m_ObjectName, this.SupportedDocumentationOptions));
      // When an action is set, it receives the print result through command.CommandResult, and its
      // own return value replaces the one built above.
      if(this.ExecuteAction != null) {
        command.CommandResult = commandResult;
        commandResult = this.ExecuteAction(command);
      }
      return commandResult;
    }

    #endregion

    #region helper methods

    public DocumentationOption SupportedDocumentationOptions { get; set; }

    #endregion

    #region members

    private readonly IPrintableEditor m_Editor;
    private readonly String m_ObjectName;

    #endregion
  }
}

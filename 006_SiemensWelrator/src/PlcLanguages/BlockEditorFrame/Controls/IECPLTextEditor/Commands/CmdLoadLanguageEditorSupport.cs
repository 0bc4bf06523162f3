/*
 * Command handler that takes a service id from the command's arguments, loads the matching DLC
 * through the text editor's working context and fetches its ILanguageEditorSupport service. The
 * service is returned both in the result's return value and as extra entries written back into the
 * command's arguments. IsResponsible accepts only commands whose argument keys include
 * "ServiceId", and UpdateCommandUI enables the UI on that same test. If the loaded DLC is not a
 * service provider, or it does not offer the service, Execute throws a TextEditorException rather
 * than returning an error code.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Welrator.PlcLanguages.TechnologicalService;
using Siemens.Automation.Basics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Overlay;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Commands
{
   /// <summary>
   /// Loads the language editor support of an addin
   /// </summary>
   public class CmdLoadLanguageEditorSupport : ICommandHandler
   {
      /// <summary>
      /// Argument key for the service id, checked by IsResponsible and read by Execute.
      /// </summary>
      public static readonly string s_ArgumentId = "ServiceId";
      private IECPLTextEditor m_TextEditor;

      public CmdLoadLanguageEditorSupport(IECPLTextEditor textEditor)
      {
         this.m_TextEditor = textEditor;
      }

      public string CreateMacro(ICommand command)
      {
         throw new NotImplementedException("CreateMacro not implemented.");
      }

      [SuppressMessage("Microsoft.Security", "CA2100:ReviewSqlQueriesForSecurityVulnerabilities", Justification = "No SQL queries")]
      public CommandResult Execute(ICommand command)
      {
         if(command == null)
         {
            return new CommandResult(CommandReturnCodes.INVALIDARGUMENT);  
         }

         // The "as" cast turns a missing or non-string value into null, which the next check
         // treats as empty.
         string serviceID = command.Arguments[s_ArgumentId] as string;
         if(String.IsNullOrEmpty(serviceID))
         {
            // A null or empty id counts as nothing to load: the result is success with no return
            // value set.
            return new CommandResult(CommandReturnCodes.SUCCESS);            
         }

         // Load the corresponding ServiceProvider DLC
         IDlc loadedServiceProvider = this.m_TextEditor.WorkingContext.DlcManager.Load(serviceID, false);

         // Get the Service provider
         IServiceProvider serviceProvider = loadedServiceProvider as IServiceProvider;
         // If the loaded DLC does not implement IServiceProvider, the command ends with an
         // exception instead of a return code.
         if(serviceProvider == null)
         {
            throw new TextEditorException("ServiceProvider DLC is not loaded for the ServiceID: " + serviceID);
         }
         // Get the LanguageEditorSupport service 
         ILanguageEditorSupport editorSupport = serviceProvider.GetService(typeof(ILanguageEditorSupport)) as ILanguageEditorSupport;
         if(editorSupport == null)
         {
            throw new TextEditorException("ILanguageEditorSupport service is not available for the ServiceID: " + serviceID);
         }
         // return values via command result
         CommandResult result  = new CommandResult(CommandReturnCodes.SUCCESS);
         // Callers read index 0 for the editor support service and index 1 for the text editor.
         result.ReturnValue = new object[] { editorSupport, this.m_TextEditor};

         // add member for better validation and access
         command.Arguments["View"] = m_TextEditor;
         // Together with the "View" entry above, these writes mean the caller's command object
         // still carries the editor, the loaded DLC and the service after Execute returns.
         command.Arguments["DLC"] = loadedServiceProvider;
         command.Arguments["LangEditorSupport"] = editorSupport;

         return result;
      }

      public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
      {
         simpleDescription = null;
         detailedDescription = null;
         tooltipText = null;
      }

      public TargetUndoBehavior GetUndoBehavior(ICommand command)
      {
         return TargetUndoBehavior.NOTDEFINED;
      }

      public bool IsResponsible(ICommand command)
      {
         if (command == null)
         {
            return false;
         }
         if (command.Arguments == null)
         {
            return false;
         }
         // Only the key's presence is tested, not its value, so a null or empty id still passes
         // and Execute then returns success without loading anything.
         if (System.Array.IndexOf(command.Arguments.AllKeys, s_ArgumentId) == -1)
         {
            return false;
         }
         return true;
      }

      public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
      {
         if (updateUI == null)
         {
            return false;
         }

         if (IsResponsible(command))
         {
            // When the handler is not responsible, Enabled is left unchanged and false is
            // returned.
            updateUI.Enabled = true;
            return true;
         }

         return false;
      }
   }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Printing.Service;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Openness.Browsable;
using Siemens.Welrator.Safety.Openness.Exceptions;
using Siemens.Welrator.Safety.Openness.Printing;
using NonRecoverableException = global::Siemens.Welrator.PlcLanguages.CrossReference.NonRecoverableException;

namespace Siemens.Welrator.Safety.Openness.Service
{
    /// <summary>
    /// Creates a printout.
    /// </summary>
    internal partial class SafetyPrintoutLoader : BaseOpennessServiceLoader, ISafetyPrintout, ICommandTarget
    {
        /// <summary>
        /// These keys must match the parameter names the scripting layer puts into the "Parameters"
        /// list; PerformPrintToFile looks each one up with Single, so a renamed key throws instead
        /// of failing softly.
        /// </summary>
        private const string PathArgumentName = "fullOutputPath";

        private const string PrinterDriverArgumentName = "filePrinter";

        private const string DocumentLayoutArgumentName = "documentLayout";

        private const string DocumentationOptionArgumentName = "documentationOption";

        private const string PrintAction = "Print";

        private const string PrintCommandId = "Siemens.Engineering.Safety.SafetyPrintout.Print";

        private const string GuilessPrintCommandId = "Application.PrintPNVGuilessSync";

        /// <summary>
        /// The fail safe cpu.
        /// </summary>
        private IFCpu m_FCpu;

        /// <summary>
        /// The printer service.
        /// </summary>
        private readonly IPrinterService m_PrinterService = new PrinterService();

        /// <summary>
        /// Prevents a default instance of the <see cref="SafetyPrintoutLoader"/> class from being created.
        /// </summary>
        private SafetyPrintoutLoader()
        {
        }

        #region ICommandTarget implementation

        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>The result of executing a command.</returns>
        CommandResult ICommandTarget.Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // A command meant for another target is rejected rather than thrown on, so the command
            // processor can route it elsewhere.
            if (!((ICommandTarget)this).IsResponsible(command))
            {
                return new CommandResult(CommandReturnCodes.Rejected);
            }

            // There is a fixed amount of parameters we expect to be given.
            if (command.CommandObjects.Count != 1)
            {
                // Exactly one command object is expected; zero or several means the call did not
                // come through the SafetyPrintout browsable.
                throw new NonRecoverableException("Missing SafetyPrintout.");
            }

            if ((string)command.Arguments["ActionName"] != PrintAction)
            {
                throw new NonRecoverableException(
                    string.Format("Incorrect ActionName. Expected {0}, actual {1}.", PrintAction, command.Arguments["ActionName"]));
            }

            // The parameters list is cast without a check, so a caller that passes anything other
            // than key/value pairs gets an InvalidCastException here.
            CommandResult commandResult =
                PerformPrintToFile((IList<KeyValuePair<string, object>>)command.Arguments["Parameters"]);

            // Callers expect a boolean when no other value is set: true only for Success, false
            // for Failed or any other code.
            if (commandResult.ReturnValue == null)
            {
                commandResult.ReturnValue = commandResult.ReturnCode == CommandReturnCodes.Success;
            }

            return commandResult;
        }

        /// <summary>
        /// Determines whether the target is responsible for the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>Returns true if the target is responsible for a command, otherwise returns false.</returns>
        bool ICommandTarget.IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            return command.CommandID == PrintCommandId;
        }

        /// <summary>
        /// Gets the descriptions of the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="simpleDescription">Simple description.</param>
        /// <param name="detailedDescription">A long text that describes the command on a arbitrary context.</param>
        /// <param name="tooltipText">Tool tip text containing a short description of the command.</param>
        void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = detailedDescription = tooltipText = new MultiLanguageString(string.Empty);
        }

        /// <summary>
        /// Updates the user interface of the responsible command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="updateUi">Interface to update the user interface.</param>
        /// <returns>True if there is something to update. False otherwise.</returns>
        bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            return false;
        }

        /// <summary>
        /// Gets the undo behavior.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>How the undo must be handled with this target.</returns>
        TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.None;
        }

        /// <summary>
        /// Create a string representation of the command.
        /// </summary>
        /// <param name="command">The command to represent.</param>
        /// <returns>A string representation of the command.</returns>
        string ICommandTarget.CreateMacro(ICommand command)
        {
            return "";
        }

        #endregion

        /// <summary>
        /// Creates and prints the safety printout of the F-CPU found on browsing: after the parameter checks, the
        /// framework's guiless print command prints it to the file, on the given printer, layout and option.
        /// </summary>
        /// <returns>The print command's result, or the failed result of the checks.</returns>
        public CommandResult Print(SafetyPrintoutFilePrinter filePrinter, FileInfo fullOutputPath, string documentLayout, SafetyPrintoutOption documentationOption)
        {
            CommandResult failedResult = CheckParameters(filePrinter, fullOutputPath, documentLayout, documentationOption);
            if (failedResult != null)
            {
                return failedResult;
            }

            ICoreObject cpu = m_FCpu.ExtractEncapsulatedCoreObject();
            ICommandProcessor commandProcessor = GetWorkingContext(cpu).DlcResolver.Get<ICommandProcessor>();
            ICommand printCommand = commandProcessor.CreateCommand(GuilessPrintCommandId);
            printCommand.CommandObjects = new List<ICoreObject> { cpu };
            printCommand.Arguments = new NameObjectCollection
            {
                { GuilessPrintArguments.PrinterName, GetPrinterName(filePrinter) },
                { GuilessPrintArguments.OutputFile, fullOutputPath.FullName },
                { GuilessPrintArguments.DocumentLayout, documentLayout },
                { GuilessPrintArguments.DocumentationOption, documentationOption }
            };
            commandProcessor.Execute(printCommand);
            return printCommand.CommandResult ?? new CommandResult(CommandReturnCodes.Failed);
        }

        /// <summary>
        /// Gets the relation name to which this loader (as service implementation) should be assigned to.
        /// </summary>
        /// <value>
        /// The relation name.
        /// </value>
        protected override string RelationName
        {
            get { return "Siemens.Simatic.Safety.Openness.Relations.SafetyPrintout"; }
        }

        /// <summary>
        /// Gets the children of the ICpu object.
        /// </summary>
        /// <param name="parent">The parent element. Always IController!</param>
        /// <param name="collectionBehavior">Describes how the collection should be updated. 
        /// Currently only values for getting the children first time are supported.
        /// In other cases a empty collection will be returned.</param>
        /// <returns>
        /// Browsable collection.
        /// </returns>
        protected override IBrowsableCollection OnGetChildren(IBrowsable parent, BrowsableCollectionBehavior collectionBehavior)
        {
            IList browsableList = new List<IBrowsable>();

            ICoreObject coreObject = ServiceProviderHelper.AccessService<ICoreObject>(parent);
            IWorkingContext workingContext = GetWorkingContext(coreObject);

            // The non-short-circuit '&' means TryCreateFomObject runs even when there is no
            // working context, so m_FCpu's candidate is always attempted; the '&&' after it still
            // guards the property reads on a null newFCpu.
            if (workingContext != null & TryCreateFomObject<IFCpu>(coreObject, out IFCpu newFCpu)
                && newFCpu.CpuInformation.IsFailsafeFunctionalityActive && newFCpu.TypeInformation.IsPlus)
            {
                // Only the last CPU that passed the checks is kept; the loader holds one m_FCpu
                // per instance, so a later browse overwrites an earlier one.
                m_FCpu = newFCpu;

                IBrowsable label = new SafetyPrintout(parent, workingContext);
                browsableList.Add(label);
            }

            return new BrowsableCollection(browsableList, collectionBehavior);
        }

        /// <summary>
        /// Checks the parameters.
        /// </summary>
        /// <param name="filePrinter">The file printer.</param>
        /// <param name="fullOutputPath">The full output path.</param>
        /// <param name="documentLayout">Document layout.</param>
        /// <param name="documentationOption">The documentation option.</param>
        /// <returns>Returns null on success, otherwise a failed command result.</returns>
        private CommandResult? CheckParameters(SafetyPrintoutFilePrinter filePrinter, FileInfo fullOutputPath, string documentLayout, SafetyPrintoutOption documentationOption)
        {
            // Enum.IsDefined is needed because a cast integer can hold any value, e.g.
            // (SafetyPrintoutFilePrinter)99 passes a plain type check.
            if (!Enum.IsDefined(typeof(SafetyPrintoutFilePrinter), filePrinter))
            {
                throw new ArgumentException("Parameter filePrinter must be one of the defined values!");
            }

            // Caller errors (null, undefined enums, empty layout) throw, while problems with the
            // file system or printers come back as a Failed result carrying a
            // SaePrintingException.
            if (fullOutputPath == null)
            {
                throw new ArgumentNullException(PathArgumentName, "Parameter fullOutputPath must not be null!");
            }

            // Directory is null for a root such as "C:\", which has no parent folder to write
            // into.
            if (fullOutputPath.Directory == null)
            {
                return new CommandResult(CommandReturnCodes.Failed, null, new SaePrintingException($"The path \"{fullOutputPath}\" is not allowed!"));
            }

            if (!fullOutputPath.Directory.Exists)
            {
                return new CommandResult(CommandReturnCodes.Failed, null, new SaePrintingException($"The output directory \"{fullOutputPath.Directory}\" does not exist"));
            }

            // This runs before the file-name checks, so a path into a read-only folder reports
            // "not writable" even when the name is also missing.
            if (!PathWritableByCurrentUser(fullOutputPath.Directory.FullName))
            {
                return new CommandResult(CommandReturnCodes.Failed, null, new SaePrintingException($"The output path \"{fullOutputPath.Directory}\" is not writable"));
            }

            // A path ending in a separator, such as "C:\out\", gives an empty Name.
            if (fullOutputPath.Name.Length == 0)
            {
                return new CommandResult(CommandReturnCodes.Failed, null, new SaePrintingException($"Filename is missing in output path \"{fullOutputPath.FullName}\""));
            }

            // An existing folder at the target path would make the printer fail later, so it is
            // caught here with a clearer message.
            if (Directory.Exists(fullOutputPath.FullName))
            {
                return new CommandResult(CommandReturnCodes.Failed, null, new SaePrintingException($"Cannot create a file with the same name as the directory in output path \"{fullOutputPath.FullName}\""));
            }

            if (string.IsNullOrEmpty(documentLayout))
            {
                throw new ArgumentNullException(DocumentLayoutArgumentName, "Parameter documentLayout must not be null!");
            }

            if (!Enum.IsDefined(typeof(SafetyPrintoutOption), documentationOption))
            {
                throw new ArgumentException("Parameter documentationOption must be one of the defined values!");
            }

            try
            {
                // The name is matched case-sensitively and exactly against the installed printer
                // list, so a renamed or localized printer counts as not available.
                if (!m_PrinterService.InstalledPrinterNames.Any(printer => string.Equals(printer, GetPrinterName(filePrinter))))
                {
                    return new CommandResult(
                        CommandReturnCodes.Failed,
                        null,
                        new SaePrintingException($"The printer \"{GetPrinterName(filePrinter)}\" is not available"));
                }
            }
            catch (Win32Exception)
            {
                return new CommandResult(
                    CommandReturnCodes.Failed,
                    null,
                    new SaePrintingException("The available printers could not be enumerated"));
            }

            return null;
        }

        /// <summary>
        /// Get the working context.
        /// </summary>
        /// <param name="cpu">The cpu.</param>
        /// <returns>Working context instance.</returns>
        private IWorkingContext GetWorkingContext(ICoreObject cpu)
        {
            return (cpu?.GetCoreService(typeof(IWorkingContextProvider)) as IWorkingContextProvider)?.WorkingContext;
        }

        /// <summary>
        /// Performs the print to file.
        /// </summary>
        /// <param name="parameters">Additional parameters.</param>
        /// <returns>Returns the result of the command.</returns>
        private CommandResult PerformPrintToFile(IList<KeyValuePair<string, object>> parameters)
        {
            // Single throws when a key is missing or given twice, so each of the four parameters
            // must appear exactly once.
            FileInfo fullOutputPath = (FileInfo)parameters.Single(t => t.Key == PathArgumentName).Value;
            string documentLayout = (string)parameters.Single(t => t.Key == DocumentLayoutArgumentName).Value;
            SafetyPrintoutOption documentationOption = (SafetyPrintoutOption)parameters.Single(t => t.Key == DocumentationOptionArgumentName).Value;
            SafetyPrintoutFilePrinter filePrinter = (SafetyPrintoutFilePrinter)parameters.Single(t => t.Key == PrinterDriverArgumentName).Value;
            // The call goes through the interface so that the same checks and printing steps run
            // as for a direct ISafetyPrintout.Print call.
            return ((ISafetyPrintout)this).Print(filePrinter, fullOutputPath, documentLayout, documentationOption);
        }

        /// <summary>
        /// Gets the printer name.
        /// </summary>
        /// <param name="filePrinter">The file printer.</param>
        /// <returns>Printer name</returns>
        private string GetPrinterName(SafetyPrintoutFilePrinter filePrinter)
        {
            // These strings must equal the Windows printer names as installed; the printer check
            // in CheckParameters compares against them verbatim.
            switch (filePrinter)
            {
                case SafetyPrintoutFilePrinter.MicrosoftPrintToPdf:
                    return "Microsoft Print to PDF";
                case SafetyPrintoutFilePrinter.MicrosoftXpsDocumentWriter:
                    return "Microsoft XPS Document Writer";
                default:
                    throw new ArgumentOutOfRangeException(PrinterDriverArgumentName, filePrinter, "Invalid file printer option.");
            }
        }

        /// <summary>
        /// Returns true as soon as one Allow rule grants WriteData to the user or one of the user's
        /// groups; Deny rules are never read, so a Deny entry does not make this return false.
        /// </summary>
        private bool PathWritableByCurrentUser(string path)
        {
            try
            {
                // Inherited rules are included (the second true), since folder rights usually come
                // from a parent folder.
                AuthorizationRuleCollection collection = Directory.GetAccessControl(path).GetAccessRules(true, true, typeof(SecurityIdentifier));

                // Need a WindowsIdentity object to get the group SID
                using (WindowsIdentity wi = WindowsIdentity.GetCurrent())
                {
                    foreach (FileSystemAccessRule rule in collection)
                    {
                        if (((wi.Groups?.Contains(rule.IdentityReference) ?? false)
                            || wi.User?.Value == rule.IdentityReference.Value)
                            && (rule.FileSystemRights & FileSystemRights.WriteData) == FileSystemRights.WriteData
                            && rule.AccessControlType == AccessControlType.Allow)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Being unable to read the ACL at all counts as not writable.
                return false;
            }

            return false;
        }
    }
}

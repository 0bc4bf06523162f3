using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Utilities.Common;

namespace Siemens.Welrator.Safety.Utilities.Commands
{
    /// <summary>
    /// Provides executions of special export / import zip commands.
    /// </summary>
    public static class ExportImportCommandExecution
    {
        private const string ZippedFileName = "ZippedFileName";
        private const string ForceAddingWithoutDialog = "ForceAddingWithoutDialog";
        private const string ImportPath = "ImportPath";
        private const string ExportPath = "ExportPath";
        public const string ImportZippedCommandId = "IECPL.Plugin.ImportPlcDataZipped";
        public const string ExportZippedCommandId = "IECPL.Plugin.ExportPlcDataZipped";
        public const string ImportCommandId = "IECPL.Plugin.ImportPlcData";
        public const string ExportCommandId = "IECPL.Plugin.ExportPlcData";
        private const string DoNotRemoveAllLibraryElementsInPreImport = "TIADoNotRemoveAllLibraryElementsBeforeImport";

        /// <summary>
        /// Executes the special command for getting the srcx zip export as one file.
        /// </summary>
        /// <param name="commandProcessorView">The command processor of the view working context.</param>
        /// <param name="controllerTarget">The controller target core object.</param>
        /// <param name="isExport">If set to true then export is used, else import.</param>
        /// <param name="zipFile">Zip file for export or import.</param>
        public static CommandReturnCodes ExecuteSplExportImportZipped(ICommandProcessor commandProcessorView, ICoreObject controllerTarget, bool isExport, string zipFile)
        {
            return ExecuteSplExportImport(commandProcessorView, controllerTarget, isExport ? ExportZippedCommandId : ImportZippedCommandId, ZippedFileName, zipFile);
        }

        /// <summary>
        /// Executes the special command for getting the srcx zip export as source code files in a particular folder.
        /// </summary>
        /// <param name="commandProcessorView">The command processor of the view working context.</param>
        /// <param name="controllerTarget">The controller target core object.</param>
        /// <param name="isExport">If set to true then export is used, else import.</param>
        /// <param name="folder">Folder for export or import.</param>
        /// <exception cref="ArgumentNullException">Thrown when parameter folder is null.</exception>
        public static CommandReturnCodes ExecuteSplExportImport(ICommandProcessor commandProcessorView, ICoreObject controllerTarget, bool isExport, DirectoryInfo folder)
        {
            if (folder == null)
            {
                throw new ArgumentNullException("folder");
            }

            VerifyFolder(folder, isExport);
            return ExecuteSplExportImport(commandProcessorView, controllerTarget, isExport ? ExportCommandId : ImportCommandId, isExport ? ExportPath : ImportPath, folder.ToString());
        }

        private static void VerifyFolder(DirectoryInfo folder, bool isExport)
        {
            if (!isExport)
            {
                // For an import the folder must already exist; it is never created.
                if (!Directory.Exists(folder.FullName))
                {
                    throw new InvalidOperationException(string.Format("The folder to import does not exist. {0}", folder));
                }
            }
            else
            {
                // For an export we need a clean folder without any leftovers from prior exports => make sure there is no folder
                if (Directory.Exists(folder.FullName))
                {
                    // The export folder is deleted recursively with all its contents and then
                    // recreated, so no files from a prior export remain.
                    folder.Delete(true);
                }

                // finally, create the folder!
                folder.Create();
            }
        }
        
        private static CommandReturnCodes ExecuteSplExportImport(ICommandProcessor commandProcessorView, ICoreObject controllerTarget, string commandId, string argumentKey, string argumentValue)
        {
            if (commandProcessorView == null)
            {
                throw new ArgumentNullException("commandProcessorView");
            }

            var environmentVariableSwitch = new FunctionSwitch<string>();
            Func<string> getEnvValue = () => Environment.GetEnvironmentVariable(DoNotRemoveAllLibraryElementsInPreImport);
            Action<string> setEnvValue = s => Environment.SetEnvironmentVariable(DoNotRemoveAllLibraryElementsInPreImport, s);

            // The environment variable is set to "True" only for the duration of the command;
            // disposing the returned value in finally restores the previous value.
            var savedValue = environmentVariableSwitch.ChangeFunction(getEnvValue, setEnvValue, true.ToString());
            try
            {
                // ForceAddingWithoutDialog is always true, so the command runs without a dialog.
                var command = commandProcessorView.CreateCommand(commandId,
                    commandObjects: new List<ICoreObject> { controllerTarget },
                    arguments:
                    new NameObjectCollection
                        {
                            { argumentKey, argumentValue },
                            { ForceAddingWithoutDialog, true }
                        });

                // The export/import command may report failure inside its return value even when
                // its return code says success; the "Success" flag there takes precedence.
                return GetCommandReturnCodeFromResultValueForExportPlcData(commandProcessorView.Execute(command).CommandResult);
            }
            finally
            {
                if (savedValue != null)
                {
                    savedValue.Dispose();
                }
            }
        }

        private static CommandReturnCodes GetCommandReturnCodeFromResultValueForExportPlcData(this CommandResult commandResult)
        {
            var resultValue = commandResult.ReturnValue;
            if (resultValue is IServiceProvider)
            {
                var serviceProvider = ((IServiceProvider)resultValue);
                var dic = serviceProvider.GetService(typeof(IDictionary)) as IDictionary;
                if (dic != null && dic.Contains("Success"))
                {
                    // A "Success" entry that is not a bool makes this cast throw.
                    return (((bool)dic["Success"]) == false) ? CommandReturnCodes.Failed : CommandReturnCodes.Success;
                }
            }
            // Without a dictionary that holds "Success", the command's own return code is used as
            // is.
            return commandResult.ReturnCode;
        }
    }
}

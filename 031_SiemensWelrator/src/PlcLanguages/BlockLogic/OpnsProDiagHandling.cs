/*
 * Handles one command, which writes the alarm message texts of a PDIAG code block into CSV files,
 * one file per key returned by the import/export service. The steps run in order: the command id
 * is matched, the single code block is resolved and its language checked, the target path is read
 * from the arguments, the service is loaded on first use, and then each message is written. A
 * RecoverableException is kept as the result's exception, and any other exception is replaced by a
 * generic unknown-error UserException. Both cases set RetCodeOpenCommandError, and nothing is
 * rethrown to the caller.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.ImportExport;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Manager;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Publication;

#pragma warning disable 1591 // XML-Kommentar für öffentlich sichtbaren Typ oder Element

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	internal sealed class OpnsProDiagHandling
	{
		private const string c_ExportProDIAGInfoCommandID = "IECPL.BlockLogic.ExportProDIAGInfoOpenness";

		private readonly IWorkingContext m_WorkingContext;
		/// <summary>
		/// Null until ImportExportService is first read, then cached for the lifetime of this
		/// object.
		/// </summary>
		private IImportExportService m_ImportExportService;

		IWorkingContext WorkingContext
		{
			get { return m_WorkingContext; }
		}

		IImportExportService ImportExportService
		{
			get
			{
				if (m_ImportExportService == null)
				{
					// A failed load or a wrong type leaves the field null and throws. Inside
					// ExportProDIAGInfo, that exception is caught by one of its handlers.
					m_ImportExportService = WorkingContext.DlcManager.Load("Siemens.Simatic.Lang.ProDiagSv.DOL.ImportExport.ImportExportService") as IImportExportService;
					if (m_ImportExportService == null) {
						throw new BlockLogicException("ExportProDiagInfo could not load the ImportExportService DLC.");
					}
				}

				return m_ImportExportService;
			}
		}

		public OpnsProDiagHandling(IWorkingContext workingContext)
		{
			m_WorkingContext = workingContext;
		}

		public CommandResult ExportProDIAGInfo(ICommand command)
		{
			if (command == null) {
				throw new ArgumentNullException("command");
			}

			// This undefined result is returned unchanged when the command id does not match or
			// CommandObjects is null.
			var commandResult = new CommandResult(CommandReturnCodes.RetCodeUndefined);
			if (command.CommandID.Equals(c_ExportProDIAGInfoCommandID)) {
				if (command != null && command.CommandObjects != null) {
					try {
						var codeBlock = GetCodeBlock(command);
						string blockName;
						CheckCodeBlockProperties(codeBlock, out blockName);

						var directoryPath = GetDirectoryPath(command);

						Dictionary<string, string> alarmMessages;
						MultiLanguageString exceptionMessage;
						// A false return is turned into a UserException that carries the service's
						// own error text.
						if (ImportExportService.GetProDiagAlarmMessages(codeBlock, out alarmMessages, out exceptionMessage))
						{
							// Files are written one by one, so a failure on a later key leaves the
							// earlier CSV files on disk.
							foreach (var message in alarmMessages)
							{
								CreateCsvFile(directoryPath, blockName, message.Key, message.Value);
							}
							commandResult.ReturnCode = CommandReturnCodes.RetCodeOK;
						}
						else
						{
							throw new UserException("FeedbackOpenness", "Opns_GetProDiagAlarmMessagesError", new MultilingualText(exceptionMessage.ToString()));
						}
					}
					catch (RecoverableException ex)
					{
						commandResult.ReturnCode = CommandReturnCodes.RetCodeOpenCommandError;
						commandResult.Exception = ex;
					}
					catch (Exception)
					{
						commandResult.ReturnCode = CommandReturnCodes.RetCodeOpenCommandError;
						commandResult.Exception = new UserException("FeedbackOpenness", "Opns_UnknownError", new MultilingualText("ExportProDIAGInfo"));
					}
				}
			}

			return commandResult;
		}

		private static void CheckCodeBlockProperties(ICodeBlock codeBlock, out string blockName)
		{
			CheckLanguage(codeBlock);
			blockName = codeBlock.Name;
		}

		/// <summary>
		/// For block "Mon" and key "de-DE", the file is "Mon_de-DE.csv" inside directoryPath.
		/// </summary>
		private static void CreateCsvFile(string directoryPath, string blockName, string language, string csvContent)
		{
			var fileName = String.Format("{0}_{1}.csv", blockName, language);
			var filePath = Path.Combine(directoryPath, fileName);

			if (!Directory.Exists(directoryPath)) {
				try {
					Directory.CreateDirectory(directoryPath);
				}
				catch (Exception) {
					throw new UserException("FeedbackOpenness", "Opns_CreateFileError", new MultilingualText(directoryPath));
				}
			}
			else {
				// The existence check runs only when the directory already existed, because a
				// newly created directory cannot already hold the file.
				if (File.Exists(filePath)) {
					throw new UserException("FeedbackOpenness", "Openness_GenerateASCII_FileAlreadyExist", new MultilingualText(filePath));
				}
			}

			try {
				using (StreamWriter outWriter = new StreamWriter(filePath))
				{
					outWriter.Write(csvContent);
				}
			}
			catch (UnauthorizedAccessException) {
				throw new UserException("FeedbackOpenness", "Opns_CreateFileError", new MultilingualText(filePath));
			}
			catch (IOException) {
				throw new UserException("FeedbackOpenness", "Opns_CreateFileError", new MultilingualText(filePath));
			}
		}

		/// <summary>
		/// Exactly one command object is required, so zero objects are rejected too. The object can
		/// be an ICodeBlock itself or an ICoreObject mapped to one.
		/// </summary>
		private static ICodeBlock GetCodeBlock(ICommand command)
		{
			if (command.CommandObjects.Count != 1) {
				throw new BlockLogicException("ExportProDiagInfo gets more than 1 CommandObjects");
			}

			ICodeBlock codeBlock = command.CommandObjects[0] as ICodeBlock;
			if (codeBlock == null) {
				ICoreObject commandObject = command.CommandObjects[0] as ICoreObject;
				if (commandObject == null) {
					throw new BlockLogicException("ExportProDiagInfo did not get CoreObject as CommandObject");
				}
				codeBlock = IecplUtilities.GetIECPLObject(commandObject) as ICodeBlock;
			}

			if (codeBlock == null) {
				throw new BlockLogicException("ExportProDiagInfo works only with CodeBlock but the CommandObject is not CodeBlock");
			}

			return codeBlock;
 		}

		/// <summary>
		/// The "Parameters" argument must be a non-empty list of key/value pairs in which "path" is
		/// the only accepted key.
		/// </summary>
		public static string GetDirectoryPath(ICommand command)
		{
			if (command==null) {
				throw new ArgumentNullException("command");
			}

			if (command.Arguments == null || !command.Arguments.AllKeys.Contains("Parameters"))
			{
				throw new BlockLogicException("ExportProDiagInfo does not contain command argument with key 'Parameters'");
			}

			var parametersList = command.Arguments["Parameters"] as IList<KeyValuePair<string, object>>;
			if (parametersList == null || parametersList.Count == 0)
			{
				throw new BlockLogicException("ExportProDiagInfo does not get Parameterlist");
			}

			string directoryName = null;

			foreach (var parameter in parametersList)
			{
				switch (parameter.Key)
				{
					case "path":
						// A null value is skipped; if "path" appears more than once, the last
						// non-null value wins.
						if (parameter.Value != null)
						{
							directoryName = parameter.Value.ToString();
						}
						break;

					default:
						// This ArgumentException is not a UserException. Under ExportProDIAGInfo
						// it ends up as the generic unknown-error feedback.
						throw new ArgumentException(string.Format("The parameter {0} is not supported in Export ProDiag Info.", parameter.Key));
				}
			}

			if (string.IsNullOrEmpty(directoryName))
			{
				throw new UserException("FeedbackOpenness", "Opns_DirectoryParameterIsNull");
			}

			// For example, "C:\Export" is accepted, while "Export" is rejected as a relative path.
			if (!Path.IsPathRooted(directoryName)) {
				throw new UserException("FeedbackOpenness", "Opns_RelativePathNotSupported", new MultilingualText(directoryName));
			}

			return directoryName;
		}

		private static void CheckLanguage(ICodeBlock codeBlock)
		{
			// The error reports the block name and its LanguageString, not the enum value.
			if (codeBlock.Language != Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.PDIAG) {
				string blockName = codeBlock.Name;

				throw new UserException("FeedbackOpenness", "Opns_NotProDiagBlock", new MultilingualText(blockName), new MultilingualText(codeBlock.LanguageString.ToString()));
			}
		}
	}
}

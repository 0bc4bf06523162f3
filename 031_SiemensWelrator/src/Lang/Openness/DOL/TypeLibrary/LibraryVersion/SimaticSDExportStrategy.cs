/*
 * Exports a block as a "SimaticSD" document through the "Documents.Export.Opns" command.
 * CheckExportAllowed adds three rejections to the base know-how check: write-protected objects,
 * graphical code blocks containing compile units in other languages, and objects without a
 * document provider. Each rejection throws DocumentHandlerException. Once the checks pass, the
 * object itself is the selected object, and the files returned by the command become the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.Openness;
using Siemens.Welrator.Lang.Documents.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion
{
	internal class SimaticSDExportStrategy : ExportStrategyBase
	{
		private const string c_ExportCommandId = "Documents.Export.Opns";

		private const string c_ExportCommandTarget = "Siemens.Simatic.Lang.Documents.UI.CommandHandling.DocumentsExportCommandTargetOpns";

		protected override ExportTransferResult DoExport(DirectoryInfo directoryInfo, string fileNameWithoutExtension, string exportFormat, IVersionObject versionObject)
		{
			return ExecuteExportAsText(CoreObjectToExport, directoryInfo, fileNameWithoutExtension);
		}

		/// <summary>
		/// The order decides which message the caller sees: know-how protection first, then write
		/// protection, mixed languages, and finally the missing document provider.
		/// </summary>
		protected override void CheckExportAllowed()
		{
			base.CheckExportAllowed();
			if (InternalUtilities.IsWriteProtected(CoreObjectToExport))
			{
				throw new DocumentHandlerException("FeedbackOpenness", "Openness_Fbk_WriteProtectedBlockExportImport");
			}
			CheckMixedLanguageNotSupportedBlock();
			IIECPLObject iECPLObject = CoreObjectToExport.GetIECPLObject();
			// A null IECPL object and a missing IDocumentProvider both give the same
			// NotAllowedForSimaticSDExport error.
			if (iECPLObject?.GetService<IDocumentProvider>() == null)
			{
				throw new DocumentHandlerException("FeedbackOpenness", "Openness_FeedBack_NotAllowedForSimaticSDExport");
			}
		}

		private ExportTransferResult ExecuteExportAsText(ICoreObject coreObjectForExport, DirectoryInfo directory, string fileNameWithoutExtension)
		{
			IDlcManager dlcManager = coreObjectForExport.GetWorkingContext().DlcManager;
			// The pattern match combines cast and null check: a null result or one that is not an
			// ICommandProcessor throws InvalidOperationException.
			if (!(dlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") is ICommandProcessor commandProcessor))
			{
				throw new InvalidOperationException("Cannot load commandProcessor via DlcManager");
			}
			ICommand command = commandProcessor.CreateCommand("Documents.Export.Opns");
			// The core object is passed as it is, not converted to a browsable as in the NVT
			// strategy.
			List<ICoreObject> value = new List<ICoreObject> { coreObjectForExport };
			command.Arguments["SelectedObjects"] = value;
			command.Arguments["DirectoryInfo"] = directory;
			command.Arguments["fileNameWithoutExtension"] = fileNameWithoutExtension;
			// With "as", a loaded service that is not an ICommandTarget leaves CommandTarget null.
			command.CommandTarget = dlcManager.Load("Siemens.Simatic.Lang.Documents.UI.CommandHandling.DocumentsExportCommandTargetOpns", isRequiredService: true) as ICommandTarget;
			CommandResult commandResult = commandProcessor.Execute(command, CommandProcessingStrategy.Synchronous).CommandResult;
			// A return value that is not an IList<FileInfo> passes null on, which the base class
			// reports as Error.
			IList<FileInfo> value2 = commandResult.ReturnValue as IList<FileInfo>;
			return PrepareExportTransferResultFromCommandResult(commandResult, (value2 != null) ? value2.ToList() : null);
		}

		/// <summary>
		/// Only graphical code blocks are checked: every compile unit must be graphical or BRIVOBEX,
		/// otherwise the first other language found is named in the error.
		/// </summary>
		private void CheckMixedLanguageNotSupportedBlock()
		{
			// Objects that are not code blocks pass, and so does a code block whose own language
			// is not in the first list, such as STL, without its compile units being checked.
			if (CoreObjectToExport.IsTypeOf(CodeBlockData.FullName))
			{
				List<ProgrammingLanguage> source = new List<ProgrammingLanguage>
				{
					ProgrammingLanguage.KOP,
					ProgrammingLanguage.KOPIECPL,
					ProgrammingLanguage.FBD,
					ProgrammingLanguage.FBDIECPL
				};
				List<ProgrammingLanguage> source2 = new List<ProgrammingLanguage>
				{
					ProgrammingLanguage.KOP,
					ProgrammingLanguage.KOPIECPL,
					ProgrammingLanguage.BRIVOBEX,
					ProgrammingLanguage.FBD,
					ProgrammingLanguage.FBDIECPL
				};
				// The direct cast throws InvalidCastException if the business-logic block is not
				// an ICodeBlock.
				ICodeBlock codeBlock = (ICodeBlock)((IIecplBusinessLogicFacade)IecplUtilitiesFacade.Instance).GetBusinessLogicBlock(CoreObjectToExport);
				if (source.Contains(codeBlock.Language))
				{
					foreach (ICompileUnit compileUnit in codeBlock.CompileUnits)
					{
						// BRIVOBEX units are accepted inside graphical blocks; for example, a KOP
						// block with an SCLIECPL unit throws with "SCLIECPL" as the message
						// argument.
						if (!source2.Contains(compileUnit.ProgrammingLanguage))
						{
							throw new DocumentHandlerException("FeedbackOpenness", "Openness_Fbk_MixedLanguagesRestriction", compileUnit.ProgrammingLanguage.ToString());
						}
					}
				}
			}
		}
	}
}

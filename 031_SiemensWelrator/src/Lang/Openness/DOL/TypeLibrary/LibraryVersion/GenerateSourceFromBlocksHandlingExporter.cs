/*
 * Runs a source-generation command by creating a GenerateSourceFromBlocksHandling for the given
 * working context and executing the command on it directly, returning its CommandResult.
 * SingleDocumentExportStrategy calls it through the interface, so the execution step can be
 * replaced.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion
{
	internal class GenerateSourceFromBlocksHandlingExporter : IGenerateSourceFromBlocksHandlingExporter
	{
		public CommandResult Export(IWorkingContext workingContext, ICommand command)
		{
			GenerateSourceFromBlocksHandling generateSourceFromBlocksHandling = new GenerateSourceFromBlocksHandling(workingContext, UIMode.WithDialogsAndUserInteractionAndRunInCommandProcessor);
			return ((CommandTargetBase)generateSourceFromBlocksHandling).Execute(command);
		}
	}
}

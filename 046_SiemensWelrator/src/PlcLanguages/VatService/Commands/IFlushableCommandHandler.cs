/*
 * Executes a command's changes and, for the same command, returns the flushable object those
 * changes affect.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using IFlushable = Siemens.Welrator.PlcLanguages.BlockEditorFrame.IFlushable;

namespace Siemens.Welrator.PlcLanguages.VatService.Commands
{
	internal interface IFlushableCommandHandler
	{
		CommandResult ExecuteChanges(ICommand command);
		IFlushable GetObjectToFlush(ICommand command);
	}
}

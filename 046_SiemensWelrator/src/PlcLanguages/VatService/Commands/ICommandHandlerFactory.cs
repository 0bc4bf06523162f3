/*
 * Reports whether a command id is supported and creates a command target for it, so callers can
 * test an id before asking for a handler.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.NameService;

namespace Siemens.Welrator.PlcLanguages.VatService.Commands
{
	internal interface ICommandHandlerFactory
	{
		bool IsCommandSupported(string commandId);
		ICommandTarget CreateCommandHandler(string commandId);
	}
}

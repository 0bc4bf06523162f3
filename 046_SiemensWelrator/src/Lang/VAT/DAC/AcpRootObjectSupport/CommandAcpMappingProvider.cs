/*
 * Maps a command to its access-control operation info. It asks the handler factory for the handler
 * of the command's id and delegates to that handler when it also implements IAcpMappingProvider. A
 * handler without that interface, or a null handler, yields an empty sequence rather than null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using Siemens.Welrator.PlcLanguages.VatService.Commands;

namespace Siemens.Welrator.Lang.VAT.DAC.AcpRootObjectSupport
{
  internal class CommandAcpMappingProvider : IAcpMappingProvider
  {
    internal ICommandHandlerFactory CommandHandlerFactory { get; }

    internal CommandAcpMappingProvider(ICommandHandlerFactory commandHandlerFactory)
    {
      this.CommandHandlerFactory = commandHandlerFactory ?? throw new ArgumentNullException(nameof(commandHandlerFactory));
    }

    public IEnumerable<AcpOperationInfo> GetAcpOperationInfo(ICommand command)
    {
      if (command == null)
      {
        throw new ArgumentNullException(nameof(command));
      }

      // The 'as' cast gives null both when the factory returns null and when the handler lacks the
      // mapping interface.
      var commandHandler = this.CommandHandlerFactory.CreateCommandHandler(command.CommandID) as IAcpMappingProvider;
      if (commandHandler != null)
      {
        return commandHandler.GetAcpOperationInfo(command);
      }

      return Enumerable.Empty<AcpOperationInfo>();
    }
  }
}

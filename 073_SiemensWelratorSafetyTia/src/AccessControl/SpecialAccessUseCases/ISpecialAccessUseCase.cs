/*
 * A special access use case says whether it is responsible for a command. It also tries to get the
 * failsafe CPUs the command affects, reporting success through its return value.
 */
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.AccessControl.SpecialAccessUseCases
{
    internal interface ISpecialAccessUseCase
    {
        bool IsResponsible(ICommand command);

        bool TryGetAffectedPlcsFromCommand(ICommand incomingCommand,
                                           out IEnumerable<IFCpu> affectedPlcs);
    }
}

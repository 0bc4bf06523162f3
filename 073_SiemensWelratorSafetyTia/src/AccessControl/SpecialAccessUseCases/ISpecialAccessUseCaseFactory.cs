/*
 * Finds the special access use case responsible for a command and reports through the return value
 * whether one exists. It also hands out a determiner that flags commands whose password request is
 * suppressed.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Tia.AccessControl.SpecialAccessUseCases.EuchnerExtensions;
using Siemens.Welrator.Safety.Tia.Common.LibraryCorrectionService;

namespace Siemens.Welrator.Safety.Tia.AccessControl.SpecialAccessUseCases
{
    internal interface ISpecialAccessUseCaseFactory
    {
        bool TryGetResponsibleAccessUseCase(ICommand command,
                                            out ISpecialAccessUseCase specialAccessUseCase);

        ISpecialCommandDeterminer GetSpecialCommandDeterminer();
    }

    internal interface ISpecialCommandDeterminer
    {
        bool IsPasswordSuppressedCommandId(ICommand command);
    }
}

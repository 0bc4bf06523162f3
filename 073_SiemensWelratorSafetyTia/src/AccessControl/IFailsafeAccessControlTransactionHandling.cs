/*
 * Coordinates access rights across a command transaction. It records rights per CPU identifier,
 * follows commands through init, start, finish and post-finish callbacks, and answers whether a
 * command is a transaction boundary or the outermost one. It also registers CPUs that need a
 * password request, handles pending requests in one call and requests access by PLC token.
 * Settable flags cover openness transactions, openness multi-commands, special command use cases
 * and a canceled outermost boundary command.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.AccessControl;

namespace Siemens.Welrator.Safety.Tia.AccessControl
{
    internal interface IFailsafeAccessControlTransactionHandling
    {
        void SetAccessRight(string cpuIdentifier, AccessRight accessRight);

        void InitTransaction(ICommand command);

        void CommandStarted(ICommand command);

        void CommandFinished(ICommand command);

        void FinishPostCommand(ICommand command);

        bool CommandRunning { get; }

        bool IsFirstCommandInQueue { get; }

        bool IsOutermostTransactionBoundary(ICommand command);

        bool IsOutermostBoundaryCommandCanceled { get; set; }

        void FinishTransaction();

        AccessRight LastTransactionAccessRight { get; }

        bool IsTransactionAuthorizationNeeded(string cpuIdentifier);

        void RegisterNeedsPwRequest(string cpuIdentifier);

        void HandlePendingPwRequests();

        string GetTransactionIdentifier();

        AccessRight RequestAccessByToken(string plcToken);

        bool OpennessTransactionIsActive { get; set; }

        bool OpennessMultiCommandIsActive { get; set; }

        bool IsOutermostOpennessMultiCommand(ICommand command);

        bool SpecialCommandUseCaseIsActive { get; set; }

        bool IsTransactionBoundary(ICommand command);

        AccessRight GetTransactionAccessRight();
    }
}

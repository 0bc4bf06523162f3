/*
 * Returned by the trace measurement manager's calls, this token exposes the operation's integer id
 * and a Cancel method.
 */
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

[PublicUse()]
public interface IDebugTraceAsyncOperationToken
{
    int OperationID { get; }

    void Cancel();
};

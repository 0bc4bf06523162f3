/*
 * Exposes two compile settings: an integer move size and a boolean flag about TAK support.
 */
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    [PublicUse]
    public interface IMDDServiceCompile
    {
        int NonInterruptableMoveSize { get; }
        bool CompileDoesNotSupportTAK { get; }
    }
}

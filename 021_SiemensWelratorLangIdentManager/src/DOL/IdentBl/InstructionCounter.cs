/*
 * Holds two settable counters, starting at zero, for symbol information and symbol path requests.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    internal sealed class InstructionCounter
    {
        internal int SymbolInformationRequested { get; set; }

        internal int SymbolInformationPathRequested { get; set; }
    }
}

/*
 * Declares yes-or-no checks for monitoring, modifying and forcing, plus a check of one VatJob that
 * returns a CounterArgument instead of a bool.
 */
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.VatService;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.FitForJob
{
    internal interface IIsFitForJobHandling
    {
        bool CanMonitor();

        bool CanModify();

        bool CanForce();

        CounterArgument IsFitFor(VatJob job);
    }
}

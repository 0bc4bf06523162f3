/*
 * Recalculates load memory for a failsafe program, with a variant that also updates it.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface
{
    public interface IFSpecificLoadmemoryRecalculator
    {
        void RecalculateLoadMemory(IFProgram fProgram);

        void RecalculateAndUpdateLoadMemory(IFProgram fProgram);
    }
}

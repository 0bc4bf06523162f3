/*
 * Values step by two from 0 to 24, so they are not list positions; Accu3 is 22, listed after A1 at
 * 20.
 */
namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Definition
{
    internal enum Register
    {
        Accu1 = 0,
        Accu2 = 2,
        AR1 = 4,
        AR2 = 6,
        DB = 8,
        DI = 10,
        RLO = 12,
        OS = 14,
        OV = 16,
        A0 = 18,
        A1 = 20,
        Accu3 = 22,
        Accu4 = 24,
    }
}

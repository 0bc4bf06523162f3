/*
 * Exposes one function delegate that turns macro machine data into a string for block writing.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration
{
    internal interface IBlockWriterProcessorLogicSupport
    {
        Func<IMacroMachineData, string> MacroMachineDataTreatmentFunction { get; }
    }
}

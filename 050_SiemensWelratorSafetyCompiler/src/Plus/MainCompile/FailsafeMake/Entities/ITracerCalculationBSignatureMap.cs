/*
 * Declares a map that is initialized from instruction parameters and a gate type, and then exposes
 * a B signature parameter.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal interface ITracerCalculationBSignatureMap
    {
        void Init(IEnumerable<IInstructionParameter> parameters, GateType gateType);
        /// <summary>
        /// Init is the only member that takes input, so this property can only reflect what Init
        /// received.
        /// </summary>
        IBSignatureParameter BSignatureParameter { get; }
    }
}

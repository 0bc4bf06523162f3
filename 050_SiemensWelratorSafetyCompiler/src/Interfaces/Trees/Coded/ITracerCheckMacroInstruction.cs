/*
 * Extends a macro instruction with B signature parameters, a label value with a direction, and
 * linked targets of the same interface type.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded
{
    internal interface ITracerCheckMacroInstruction : IMacroInstruction
    {
        IBSignatureParameter Correction { get; }

        IBSignatureParameter Outcoming { get; }

        /// <summary>
        /// This is the only settable member here; all the others are read-only.
        /// </summary>
        JumpLabelDirection Direction { get; set; }

        IBSignatureParameter BSignatureParameter { get; }

        ILabelValue LabelValue { get; }

        IEnumerable<ITracerCheckMacroInstruction> LinkedTargets { get; }

        void AddLinkedTarget(ITracerCheckMacroInstruction tracerCheckMacroInstruction);
    }
}

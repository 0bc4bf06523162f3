using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport
{
    /// <summary>
    /// Interface for instructions.
    /// </summary>
    internal interface ISCLOpennessInstruction : ISCLOpennessOperand
    {
        /// <summary>
        /// Encapsulates all operand data for an instruction.
        /// </summary>
        IInstructionDataEOM InstructionData { get; }

        /// <summary>
        /// True, if instruction is builtin function.
        /// </summary>
        bool IsBuiltInFunction { get; }

        /// <summary>
        /// Type of a template value (if value is a varying value).
        /// </summary>
        string TemplateValueType { get; }
    }
}

using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature
{
    /// <summary>
    /// Mutable state of the B-signature assigner while it walks a block; Reset returns it to its
    /// initial values before reuse.
    /// </summary>
    internal interface IBSignatureAssignerState
    {
        /// <summary>
        /// Current instruction block.
        /// </summary>
        IInstructionBlock CurrentBlock { get; set; }

        /// <summary>
        /// Current basic block.
        /// </summary>
        IBasicBlock CurrentBasicBlock { get; set; }

        /// <summary>
        /// Indicates whether we are currently inside a call instruction.
        /// </summary>
        bool HasCurrentCall { get; }

        /// <summary>
        /// Current call instruction. May be null.
        /// </summary>
        IGenericInstruction CurrentCall { get; set; }

        /// <summary>
        /// Maps variables to temp signature assigner descriptions.
        /// </summary>
        IVariableToBSignatureAssignerDescriptionMap VariableToBSignatureAssignerDescriptionMap { get; set; }

        /// <summary>
        /// Resets this state to its initial values.
        /// </summary>
        void Reset();

        /// <summary>
        /// Cached fixed signatures per member, split into two maps by a boolean key, so the same
        /// member can hold one signature under each key value without the two overwriting each
        /// other.
        /// </summary>
        Dictionary<bool, Dictionary<ICompileInterfaceMember, IBSignature>> FixedSignatureCache { get; }
    }
}

/*
 * Sets the summation D-signature parameter of a DCorr macro to a temporary D variable of the block
 * that holds the backward jump. The variable is chosen to match that parameter's data type. Both
 * DoWire overloads end in the same wiring, so the base class gets the same result whichever one it
 * calls.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.JumpLabelCorrectionElements;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.DSignature;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.JumpLabelCorrectionElements
{
    /// <summary>
    /// Wires the temporary D of the block to the D summation at loop end
    /// </summary>
    internal class LoopEndDTempToDAddWiring : JumpCorrectionWiringBase
    {
        /// <summary>
        /// Keeps no state of its own; the factory collection goes straight to the base class.
        /// </summary>
        public LoopEndDTempToDAddWiring(JumpCorrectionWiringFactories jumpCorrectionWiringFactories) : base(jumpCorrectionWiringFactories)
        {
        }

        /// <summary>
        /// The skipped calls play no part in this wiring, so this overload drops them and forwards
        /// to the three-argument version.
        /// </summary>
        protected override void DoWire(IMacroInstruction dCorrMacro, IBlockEvtalinble evtalinble, IEnumerable<IGenericInstruction> allSkippedCalls, ITracerCheckMacroInstruction jump)
        {
            DoWire(dCorrMacro, evtalinble, jump);
        }

        protected override void DoWire(IMacroInstruction dCorrMacro, IBlockEvtalinble evtalinble, ITracerCheckMacroInstruction jump)
        {
            // Only the parameter whose D-signature type is Summation is wired; any other
            // D-signature parameters of the macro are left untouched here.
            var dParam = GetParamater<IDSignatureParameter>(dCorrMacro, t=>t.DSignatureType==DSignatureType.Summation);
            // The extension belongs to the block that holds the jump, not the called instance
            // passed in as evtalinble.
            ICodedProtectionBlockExtension extension = SupplementCachingFailsafeObjectFactory.Create<ICodedProtectionBlockExtension>(jump.ParentInstructionBlock.Block);
            // TempDVariables is indexed by the parameter's own DataType, so the temp D that is
            // wired always has the same data type as the summation slot.
            dParam.Value = CodedProtectionValueFactory.CreateDSignature(extension.TempDVariables[dParam.DataType]);
        }
    }
}

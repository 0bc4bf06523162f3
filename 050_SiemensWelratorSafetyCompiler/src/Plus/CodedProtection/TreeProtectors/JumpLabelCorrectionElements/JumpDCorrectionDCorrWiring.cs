/*
 * Binds the DCorrectionMemberBitD signature parameter of a correction macro to the D-correction
 * signature of evtalinble's code block, as a global interface instance value. If that block has no
 * such signature, wiring fails with FCodedProtectionException naming the called instance and the
 * jump label. The skipped-call list is ignored.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.JumpLabelCorrectionElements
{
    internal class JumpDCorrectionDCorrWiring : JumpCorrectionWiringBase
    {
        public JumpDCorrectionDCorrWiring(JumpCorrectionWiringFactories jumpCorrectionWiringFactories) : base(
            jumpCorrectionWiringFactories)
        {
        }

        protected override void DoWire(IMacroInstruction dCorrMacro, IBlockEvtalinble evtalinble, IEnumerable <IGenericInstruction> allSkippedCalls, ITracerCheckMacroInstruction jump) 
        {
            DoWire(dCorrMacro, evtalinble, jump);
        }

        protected override void DoWire(IMacroInstruction dCorrMacro, IBlockEvtalinble evtalinble, ITracerCheckMacroInstruction jump) 
        {
            // Only the extension of evtalinble's code block tells whether a D-correction signature
            // exists.
            var codedProtectionBlockExtension = GetCodedProtectionBlockExtension(evtalinble.CodeBlock.Block);

            if (codedProtectionBlockExtension.HasDCorrSignature)
            {
                // Single throws if the macro has no such signature parameter or more than one.
                var parameterD = GetParamaters<IDSignatureParameter>(dCorrMacro, t => t.DSignatureType == DSignatureType.DCorrectionMemberBitD).Single();
                var dValue = InterfaceValueFactory.CreateInterfaceInstanceValueForGlobal(evtalinble, codedProtectionBlockExtension.DCorrSignature, jump.CodedTree); 
                parameterD.Value = dValue;
            }
            else
            {
                // Includes the label's plain value and label text so the failing jump can be
                // identified.
                throw new FCodedProtectionException("Called instance " + evtalinble.Callable.InstanceName +
                                                    " has no DCorrectionParameter. Can not supply jump to " + jump.LabelValue.PlainValue + "/" + jump.LabelValue.Label);
            }
        }
    }
}

/*
 * Adds loop compensation for backward jumps only, and leaves forward jumps untouched. For a
 * backward jump, an ADD_LOOP_D macro is looked up for the correction section's coded tree, created
 * in that section and appended to it. The macro's D offset is then wired from the jump's
 * correction value. Each of its TempD D-signature parameters is bound to the block's temporary D
 * variable of the same data type.
 */
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using IInstruction = Siemens.Welrator.Safety.Interface.Trees.Coded.IInstruction;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.JumpLabelCorrectionElements
{
    internal class AddLoopD : JumpLabelCorrectionElementBase
    {
        public AddLoopD(JumpLabelCorrectionElementFactories correctionElementFactories) : base(correctionElementFactories)
        {
        }

        protected override void Correct()
        {
            // The check reads JumpMacro, which depends on the data stored by the base
            // Correct(data); a forward jump adds nothing to the section here.
            if (IsForwardJump)
            {
                return;
            }

            //Do stuff in loop section if GA is going backwards
            FailsafeObjectFactory.Create<ICodedProtectionBlockExtension>(JumpMacro.ParentInstructionBlock.Block);

            InsertAddLoopD();
        }

        private void InsertAddLoopD()
        {
            var dsigLoopD = GetDSigLoopDDl();

            CorrectionSection.Add(dsigLoopD);
            // Only backward jumps reach this point, so WireDOffset always builds the offset from
            // JumpMacro.Correction.Value and never uses the constant 0.
            WireDOffset(dsigLoopD);
            WireTempDVariables(dsigLoopD);
        }

        private void WireTempDVariables(IMacroInstruction macro)
        {
            var dVariables = FailsafeObjectFactory.Create<ICodedProtectionBlockExtension>(JumpMacro.ParentInstructionBlock.Block).TempDVariables;
            // Where is lazy, so the filter runs as the foreach enumerates; D-signature parameters
            // of any other DSignatureType are not touched here.
            var tempParameter = macro.AllParameters.OfType<IDSignatureParameter>().Where(x => x.DSignatureType == DSignatureType.TempD);

            foreach (var parameter in tempParameter)
            {
                // The lookup key is the parameter's own data type, so two TempD parameters of one
                // type are bound to the same temporary variable.
                parameter.Value = InterfaceValueFactory.CreateInterfaceValue(dVariables[parameter.DataType], macro.CodedTree);
            }
        }

        private IMacroInstruction GetDSigLoopDDl()
        {
            var macroBlock = InstructionFactory.GetMacroById(CorrectionSection.CodedTree.MacroTargetInformation, MacroLookupIds.ADD_LOOP_D, TypeClass.Invalid, TypeClass.Invalid);

            return InstructionFactory.CreateMacroInstruction(CorrectionSection, macroBlock, FGateType.INVALID);
        }
    }
}

/*
 * Places correction macros for propagations of any type other than Simple and BSignatureBypass.
 * Each correction macro is appended to the shared propagation section in the order in which
 * PlaceMacro is called. ConnectBSignature then ties it to the visited macro through the
 * propagation's BSignatureName.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
    internal class CorrectionPropagationInserter : PropagationInserterBase, IPropagationMacroInserter
    {
        public CorrectionPropagationInserter(
            IProtectionInstructionFactory instructionFactory,
            ICodedProtectionValueFactory valueCreatorFactory)
            : base(instructionFactory, valueCreatorFactory)
        {
        }

        public bool WantToPlaceMacro(IPropagationMacro propagation)
        {
            return propagation.PropagationType != PropagationType.Simple &&
                    propagation.PropagationType != PropagationType.BSignatureBypass;
        }

        public void PlaceMacro(IMacroInstruction macro, IPropagationMacro propagation, IPropagationCreatorData data)
        {
            // A correction is placed only when the propagation's plain data type equals the
            // macro's source type; any mismatch returns here with nothing added.
            if (GetSrcDataType(macro.Macro) != propagation.PlainDataType)
            {
                return;
            }

            // The correction goes into InitSection rather than next to the macro, so it sits in
            // the propagation section between the init and expectation macros.
            var corrInstruction = InstructionFactory.CreateMacroInstruction(
                data.InitSection, propagation.CorrectionMacro, data.InitSection.GetBasicBlock<IBasicBlock>());
            data.InitSection.Add(corrInstruction);

            ConnectBSignature(macro, propagation.BSignatureName, corrInstruction);
        }

        [Obsolete("TODO: Must be moved to PropagationMacros and refactored together with PropagationInserterBase.PropagationIsMappedToParameter")]
        private TypeClass GetSrcDataType(IFCompilerIntrinsicInstruction macro)
        {
            // A source type of ANY counts as missing and throws FCodedProtectionException naming
            // the macro, before anything is added.
            if (macro.CompilerMacroInformation.SourceType != TypeClass.ANY)
            {
                return macro.CompilerMacroInformation.SourceType;
            }

            throw new FCodedProtectionException("The macro needs a src type: " + macro.DisplayName);
        }
    }
}

/*
 * Sets the D signatures of a macro instruction from the coded protection extension of the
 * instruction's parent block. The extension is requested once per call and passed to both steps,
 * with the static step first. The static step writes the block's DSignature into the single
 * TypeDSignature parameter. The temp step hands the instruction to an injected value creator, once
 * for each entry in the block's TempDVariables.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.DSignature;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    internal class DStaticAndTempValueCreator : ValueCreatorBase
    {
        private readonly ISupplementCachingFailsafeObjectFactory m_SupplementCachingFailsafeObjectFactory;

        /// <summary>
        /// Called only from WireTempDs, and the number of calls equals the count of temp D
        /// variables, not the number of matching parameters.
        /// </summary>
        private readonly IValueCreator m_TempDValueCreator;

        public DStaticAndTempValueCreator(
            IInterfaceValueFactory interfaceValueFactory,
            ICodedProtectionValueFactory codedProtectionValueFactory,
            IIdentifierMappingFactory identifierMappingFactory,
            ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory,
            IValueCreator tempDValueCreator)
            : base(interfaceValueFactory, codedProtectionValueFactory, identifierMappingFactory)
        {
            m_SupplementCachingFailsafeObjectFactory = supplementCachingFailsafeObjectFactory;
            m_TempDValueCreator = tempDValueCreator;
        }

        public override void CreateValues(IMacroInstruction macroInstruction)
        {
            // Checked before ParentInstructionBlock is read, so a null instruction fails with a
            // named argument instead of a null dereference.
            if (macroInstruction == null)
            {
                throw new ArgumentNullException("macroInstruction");
            }
            var block =
                m_SupplementCachingFailsafeObjectFactory.Create<ICodedProtectionBlockExtension>(
                    macroInstruction.ParentInstructionBlock.Block);
            WireStaticDs(macroInstruction, block);
            WireTempDs(macroInstruction, block);
        }

        private void WireStaticDs(IMacroInstruction macroInstruction, ICodedProtectionBlockExtension block)
        {
            // Single() rejects both a missing and a duplicated TypeDSignature parameter, so the
            // instruction must carry exactly one.
            var staticDSignatureParameter =
                macroInstruction.AllParameters.OfType<IDSignatureParameter>(
                    DSignatureParameterDefinitions.TypeDSignature).Single();
            
            staticDSignatureParameter.Value = (IValue)CodedProtectionValueFactory.CreateDSignature(block.DSignature);
        }

        private void WireTempDs(IMacroInstruction macroInstruction, ICodedProtectionBlockExtension block)
        {
            // With no temp D variables the injected creator is never called; with three it is
            // called three times on the same instruction.
            for (var i = 0; i < block.TempDVariables.Count; i++)
            {
                m_TempDValueCreator.CreateValues(macroInstruction);
            }
        }
    }
}

/*
 * Fills the signature parameters of a macro instruction for one compile interface member. The
 * member becomes a tag interface value that is bound into both the input and the output area. Each
 * binding gets a temp B signature built from no signatures, and an emptied instance B signature
 * where the instruction has one. The D offset is then set from PosDDg, and DCorr is copied from
 * the coded protection extension of the member's block.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.BSignature;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    internal class BSigCorrStartValueWithZeroBTempCreator : ValueCreatorBase
    {
        private readonly ICompileInterfaceMember m_CompileMember;

        private readonly ISupplementCachingFailsafeObjectFactory m_FailsafeObjectFactory;

        internal BSigCorrStartValueWithZeroBTempCreator(
            ICompileInterfaceMember compileInterfaceMember,
            IInterfaceValueFactory interfaceValueFactory,
            ICodedProtectionValueFactory codedProtectionValueFactory,
            IIdentifierMappingFactory identifierMappingFactory,
            ISupplementCachingFailsafeObjectFactory failsafeObjectFactory)
            : base(interfaceValueFactory, codedProtectionValueFactory, identifierMappingFactory)
        {
            if (compileInterfaceMember == null)
            {
                throw new ArgumentNullException("compileInterfaceMember");
            }
            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException("failsafeObjectFactory");
            }

            m_CompileMember = compileInterfaceMember;
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        public override void CreateValues(IMacroInstruction macroInstruction)
        {
            // One interface value is created and passed to both areas, so the In and Out bindings
            // receive the same value reference.
            var offsetParam = CreateInterfaceValue(m_CompileMember, macroInstruction.CodedTree);

            AddZeroBTemp(InterfaceSection.InArea, offsetParam, macroInstruction);
            AddZeroBTemp(InterfaceSection.OutArea, offsetParam, macroInstruction);

            AddDOffsetWithDdG(macroInstruction);

            // The extension is taken from the member's own Block, not from the instruction's
            // parent block as the other creators do.
            AddDCorr(
                m_FailsafeObjectFactory.Create<ICodedProtectionBlockExtension>(m_CompileMember.Block),
                macroInstruction);
        }
    }
}

/*
 * Creates the interface values for a correction start. The active input carries the member's
 * CorrectionEnd B signature and the passive input carries its CorrectionNext signature, both built
 * from the member and the macro instruction's coded tree. After the two inputs it adds a D offset
 * with DdG and then a DCorr value. The block extension for DCorr comes from the failsafe object
 * factory for the member's block. Both extra dependencies are checked for null at construction, so
 * CreateValues uses them without further checks.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    internal class BSigCorrStartValueCreator : ValueCreatorBase
    {
        private readonly ICompileInterfaceMember m_CompileMember;
        /// <summary>
        /// Used only in CreateValues, to obtain the ICodedProtectionBlockExtension of the member's
        /// block for AddDCorr.
        /// </summary>
        private readonly ISupplementCachingFailsafeObjectFactory m_FailsafeObjectFactory;

        internal BSigCorrStartValueCreator(ICompileInterfaceMember compileInterfaceMember,
            IInterfaceValueFactory interfaceValueFactory,
            ICodedProtectionValueFactory codedProtectionValueFactory,
            IIdentifierMappingFactory identifierMappingFactory, ISupplementCachingFailsafeObjectFactory failsafeObjectFactory) : base(interfaceValueFactory,
            codedProtectionValueFactory, identifierMappingFactory)
        {
            if (compileInterfaceMember == null)
            {
                throw new ArgumentNullException(nameof(compileInterfaceMember));
            }
            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException(nameof(failsafeObjectFactory));
            }
            m_CompileMember = compileInterfaceMember;
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        public override void CreateValues(IMacroInstruction macroInstruction)
        {
            // The CorrectionEnd signature is held as bLast; BSigCorrEndValueCreator puts this same
            // signature type on its passive input, while here it goes on the active input.
            var bLastValue =
                    IdentifierMappingFactory.CreateBSignatureMapping(m_CompileMember,
                        FailsafeFixedBSignatureType.CorrectionEnd).GetOrCreateBSignature();
            var bNextValue =
                    IdentifierMappingFactory
                    .CreateBSignatureMapping(
                        m_CompileMember, FailsafeFixedBSignatureType.CorrectionNext).GetOrCreateBSignature();
            Add(InterfaceSection.InputWhenActive, 
                CreateInterfaceValue(m_CompileMember, macroInstruction.CodedTree), 
                macroInstruction, bLastValue, true);
           
            Add(InterfaceSection.InputWhenPassive, 
                CreateInterfaceValue(m_CompileMember, macroInstruction.CodedTree), 
                macroInstruction, bNextValue, true);
            // Unlike the fixed zero offset of BSigCorrEndValueCreator, the offset here is added
            // with DdG and is followed by a DCorr value for the member's block.
            AddDOffsetWithDdG(macroInstruction);
            AddDCorr(m_FailsafeObjectFactory
                .Create<ICodedProtectionBlockExtension>(m_CompileMember.Block), macroInstruction);
        }
    }
}

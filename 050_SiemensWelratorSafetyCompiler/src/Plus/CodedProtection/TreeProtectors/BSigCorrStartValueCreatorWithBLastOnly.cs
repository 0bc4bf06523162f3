/*
 * Variant of the correction start value creator that is configured by two flags instead of a
 * failsafe object factory. The active input always carries the CorrectionEnd B signature. The
 * passive input carries CorrectionNext unless onlyBLast is set; in that case it reuses the
 * CorrectionEnd signature and no CorrectionNext mapping is created. The dynamize flag picks
 * between a D offset with DdG and a fixed D offset of zero, and no DCorr value is added in either
 * case.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    internal class BSigCorrStartValueCreatorWithBLastOnly : ValueCreatorBase
    {
        private readonly ICompileInterfaceMember m_CompileMember;
        /// <summary>
        /// When true, both inputs share one signature object; for example, onlyBLast=true gives the
        /// active and passive inputs the same CorrectionEnd signature.
        /// </summary>
        private readonly bool m_OnlyBLast;
        /// <summary>
        /// With dynamize false and onlyBLast true, the result matches BSigCorrEndValueCreator's,
        /// except that the active input also carries CorrectionEnd instead of no signature.
        /// </summary>
        private readonly bool m_Dynamize;

        internal BSigCorrStartValueCreatorWithBLastOnly(ICompileInterfaceMember compileInterfaceMember,
            IInterfaceValueFactory interfaceValueFactory,
            ICodedProtectionValueFactory codedProtectionValueFactory,
            IIdentifierMappingFactory identifierMappingFactory, bool onlyBLast, bool dynamize) : base(interfaceValueFactory,
            codedProtectionValueFactory, identifierMappingFactory)
        {
            if (compileInterfaceMember == null)
            {
                throw new ArgumentNullException(nameof(compileInterfaceMember));
            }
            
            m_CompileMember = compileInterfaceMember;
            m_OnlyBLast = onlyBLast;
            m_Dynamize = dynamize;
        }
        
        public override void CreateValues(IMacroInstruction macroInstruction)
        {
            var bLastValue = IdentifierMappingFactory.CreateBSignatureMapping(m_CompileMember,
                        FailsafeFixedBSignatureType.CorrectionEnd).GetOrCreateBSignature();
            // Defaults to CorrectionEnd for the passive input, so the CorrectionNext mapping is
            // requested only when more than B last is wanted.
            IBSignature bNextValue = bLastValue;
            if (m_OnlyBLast == false)
            {
                bNextValue = IdentifierMappingFactory.CreateBSignatureMapping(m_CompileMember, 
                        FailsafeFixedBSignatureType.CorrectionNext).GetOrCreateBSignature();
            }
            
            Add(InterfaceSection.InputWhenActive, 
                CreateInterfaceValue(m_CompileMember, macroInstruction.CodedTree), 
                macroInstruction, bLastValue, true);
           
            Add(InterfaceSection.InputWhenPassive, 
                CreateInterfaceValue(m_CompileMember, macroInstruction.CodedTree), 
                macroInstruction, bNextValue, true);
            if (m_Dynamize)
            {
                AddDOffsetWithDdG(macroInstruction);
            }
            else
            {
                AddDOffset(0,macroInstruction);
            }
        }
    }
}

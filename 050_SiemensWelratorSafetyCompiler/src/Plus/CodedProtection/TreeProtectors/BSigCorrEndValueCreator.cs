/*
 * Creates the interface values for one macro instruction whose compile member is tied to the fixed
 * CorrectionEnd B signature. CreateValues fetches or creates that signature through the identifier
 * mapping factory and then registers two values, both built from the same member and the
 * instruction's coded tree. The active input value carries no signature, and the passive input
 * value carries CorrectionEnd. It finally adds a D offset of zero.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    internal class BSigCorrEndValueCreator : ValueCreatorBase
    {
        /// <summary>
        /// The constructor does not check this member for null, so a null member is not rejected at
        /// construction.
        /// </summary>
        private readonly ICompileInterfaceMember m_CompileMember;

        internal BSigCorrEndValueCreator(ICompileInterfaceMember compileInterfaceMember,
            IInterfaceValueFactory interfaceValueFactory,
            ICodedProtectionValueFactory codedProtectionValueFactory,
            IIdentifierMappingFactory identifierMappingFactory) : base(interfaceValueFactory,
            codedProtectionValueFactory, identifierMappingFactory)
        {
            m_CompileMember = compileInterfaceMember;
        }

        public override void CreateValues(IMacroInstruction macroInstruction)
        {
            var bSigValue =
                    IdentifierMappingFactory.CreateBSignatureMapping(m_CompileMember, 
                        FailsafeFixedBSignatureType.CorrectionEnd).GetOrCreateBSignature();
            // The active input gets a null signature, so only the passive input carries the
            // CorrectionEnd signature.
            Add(InterfaceSection.InputWhenActive, 
                CreateInterfaceValue(m_CompileMember, macroInstruction.CodedTree), 
                macroInstruction, null, true);
            
            Add(InterfaceSection.InputWhenPassive, CreateInterfaceValue(m_CompileMember, 
                macroInstruction.CodedTree), macroInstruction, bSigValue, true);
            // Fixed zero offset, unlike BSigCorrStartValueCreator, which adds the offset with DdG
            // and then a DCorr value.
            AddDOffset(0, macroInstruction);
        }
    }
}

/*
 * Binds a fixed global value into a macro instruction's input and output areas, then sets the D
 * offset from PosDDg for the offset parameter's operand type. Both bindings carry the supplied B
 * signature as their temp B signature and clear any instance B signature. A null bSignature leaves
 * the temp B parameters as they were.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    internal class GlobalDataReadOnlyValueCreator : ValueCreatorBase
    {
        private readonly IEvtalinbleValue m_GlobalValue;

        private readonly IBSignature m_BSignature;

        internal GlobalDataReadOnlyValueCreator(
            IEvtalinbleValue globalValue,
            IInterfaceValueFactory interfaceValueFactory,
            ICodedProtectionValueFactory codedProtectionValueFactory,
            IIdentifierMappingFactory identifierMappingFactory,
            IBSignature bSignature)
        : base(interfaceValueFactory, codedProtectionValueFactory, identifierMappingFactory)
        {
            m_GlobalValue = globalValue;
            m_BSignature = bSignature;
        }

        #region Public Methods - IValueCreator

        public override void CreateValues(IMacroInstruction macroInstruction)
        {
            // If a section has neither a parameter matching this value nor one selected by
            // BySectionValue(section, false), Add writes nothing for that section and reports no
            // error.
            Add(InterfaceSection.InArea, m_GlobalValue, macroInstruction, m_BSignature);
            Add(InterfaceSection.OutArea, m_GlobalValue, macroInstruction, m_BSignature);

            AddDOffsetWithDdG(macroInstruction);
        }

        #endregion
    }
}

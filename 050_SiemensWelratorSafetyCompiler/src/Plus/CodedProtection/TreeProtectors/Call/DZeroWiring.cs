/*
 * Sets every D-signature parameter of one chosen type to a D signature of 0.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Call
{
    internal class DZeroWiring : ParameterWiringBase
    {
        /// <summary>
        /// Chosen when the wiring is built, so one wiring class can zero different signature types.
        /// </summary>
        private readonly DSignatureType m_SignatureType;

        public DZeroWiring(IInterfaceValueFactory interfaceValueFactory, ICodedProtectionValueFactory codedProtectionValueFactory, DSignatureType signatureType)
            : base(interfaceValueFactory, codedProtectionValueFactory)
        {
            m_SignatureType = signatureType;
        }

        public override void WireTo(IMacroInstruction macroInstruction, ICallable currentCall, IBlockEvtalinble evtalinbleToSupply)
        {
            // Overwrites matching parameters whether or not they already hold a value.
            foreach (var dSignatureParameter in GetParamaters<IDSignatureParameter>(macroInstruction, t => t.DSignatureType == m_SignatureType))
            {
                dSignatureParameter.Value = CodedProtectionValueFactory.CreateDSignature(0);
            }
        }
    }
}

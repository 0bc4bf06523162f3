/*
 * Sets the parameter that adds the DCorr signature to the DCorr signature of the block instance
 * being supplied. It does this when that block's extension has such a signature; otherwise it
 * passes the whole job to the zero wiring it was given.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.CodeGeneration.Checker;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Call
{
    internal class DCorrWiring : ParameterWiringBase
    {
        /// <summary>
        /// Used for block instances without a DCorr signature.
        /// </summary>
        private readonly IParameterWiring m_DCorrZeroWiring;

        private ISupplementCachingFailsafeObjectFactory FailsafeObjectFactory { get; }

        public DCorrWiring(IInterfaceValueFactory interfaceValueFactory,
                           ICodedProtectionValueFactory codedProtectionValueFactory,
                           ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory,
                           IParameterWiring dCorrZeroWiring)
            : base(interfaceValueFactory, codedProtectionValueFactory)
        {
            m_DCorrZeroWiring = dCorrZeroWiring;
            if (supplementCachingFailsafeObjectFactory == null)
            {
                throw new ArgumentNullException("supplementCachingFailsafeObjectFactory");
            }
            FailsafeObjectFactory = supplementCachingFailsafeObjectFactory;
        }

        public override void WireTo(IMacroInstruction macroInstruction, ICallable currentCall, IBlockEvtalinble evtalinbleToSupply)
        {
            // The extension checked is the one for the block being supplied, not the one for the
            // current call.
            var evtalinbleToSupplyExt = FailsafeObjectFactory.Create<ICodedProtectionBlockExtension>(evtalinbleToSupply.CodeBlock.Block);
            if (evtalinbleToSupplyExt.HasDCorrSignature)
            {
                // SingleOrDefault throws if the macro has more than one AddDCorrSignature
                // parameter; with none, nothing is wired.
                var dCorrSignatureParameter =
                    GetParamaters<IDSignatureParameter>(macroInstruction, t => t.DSignatureType == DSignatureType.AddDCorrSignature)
                    .SingleOrDefault();
                if (dCorrSignatureParameter != null)
                {

                    // The value points at the DCorr signature within the global instance of the
                    // supplied block.
                    IEvtalinbleValue tracerInstanceValue = InterfaceValueFactory.CreateInterfaceInstanceValueForGlobal(evtalinbleToSupply, evtalinbleToSupplyExt.DCorrSignature, macroInstruction.CodedTree);
                    dCorrSignatureParameter.Value = tracerInstanceValue;
                }
            }
            else
            {
                // Without a DCorr signature the zero wiring gets the same arguments.
                m_DCorrZeroWiring.WireTo(macroInstruction, currentCall, evtalinbleToSupply);
            }
        }
    }
}

/*
 * Points every call parameter of a macro instruction at the call currently being processed.
 */
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Call
{
    internal class AllCallParameterToDefaultCurrentCallWiring : ParameterWiringBase
    {
        public AllCallParameterToDefaultCurrentCallWiring(IInterfaceValueFactory interfaceValueFactory, ICodedProtectionValueFactory codedProtectionValueFactory)
            : base(interfaceValueFactory, codedProtectionValueFactory)
        {
        }

        public override void WireTo(IMacroInstruction macroInstruction, ICallable currentCall, IBlockEvtalinble evtalinbleToSupply)
        {
            // Overwrites each call parameter even if it already has a value; evtalinbleToSupply is
            // not used.
            foreach (var callParameter in macroInstruction.AllParameters.OfType<ICallParameter>())
            {
                // A separate call value is created for each parameter.
                callParameter.Value = InterfaceValueFactory.CreateCallValue(currentCall);
            }
        }
    }
}

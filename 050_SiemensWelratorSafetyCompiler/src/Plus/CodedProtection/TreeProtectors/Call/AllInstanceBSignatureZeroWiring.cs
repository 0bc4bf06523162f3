/*
 * Gives instance-type B-signature parameters that have no value yet a B-signature value of 0,
 * created as a value to be ignored.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Call
{
    internal class AllInstanceBSignatureZeroWiring : ParameterWiringBase
    {
        /// <summary>
        /// Instance, InstanceFirst and InstanceLast count as instance signatures; other types are
        /// left alone.
        /// </summary>
        private static readonly HashSet<BSignatureType> s_InstanceBSignatureTypes = new HashSet<BSignatureType>
        {
            BSignatureType.Instance,
            BSignatureType.InstanceFirst,
            BSignatureType.InstanceLast
        };

        public AllInstanceBSignatureZeroWiring(IInterfaceValueFactory interfaceValueFactory, ICodedProtectionValueFactory codedProtectionValueFactory)
            : base(interfaceValueFactory, codedProtectionValueFactory)
        {
        }

        public override void WireTo(IMacroInstruction macroInstruction, ICallable currentCall, IBlockEvtalinble evtalinbleToSupply)
        {
            // Parameters that already have a value are kept, so this wiring only fills gaps left
            // by wirings that ran before it.
            foreach (var bSignatureParameter in macroInstruction.AllParameters.OfType<IBSignatureParameter>()
                .Where(t=> !t.HasValue && s_InstanceBSignatureTypes.Contains(t.BSignatureType)))
            {
                bSignatureParameter.Value = CodedProtectionValueFactory.CreateToBeIgnoredBSignatureValue(0);
            }
        }
    }
}

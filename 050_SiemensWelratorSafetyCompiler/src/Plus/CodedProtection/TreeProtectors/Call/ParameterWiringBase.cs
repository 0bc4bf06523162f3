/*
 * Base class for the wirings that fill macro instruction parameters. It requires both value
 * factories when it is built and gives subclasses a helper that selects parameters by type and
 * condition. Subclasses supply WireTo, which receives the macro, the current call and the block
 * instance to supply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Call
{
    internal abstract class ParameterWiringBase : IParameterWiring
    {
        protected IInterfaceValueFactory InterfaceValueFactory { get; }
        protected ICodedProtectionValueFactory CodedProtectionValueFactory { get; }

        protected ParameterWiringBase(IInterfaceValueFactory interfaceValueFactory, ICodedProtectionValueFactory codedProtectionValueFactory)
        {
            if (interfaceValueFactory == null)
            {
                throw new ArgumentNullException("interfaceValueFactory");
            }
            if (codedProtectionValueFactory == null)
            {
                throw new ArgumentNullException("codedProtectionValueFactory");
            }
            InterfaceValueFactory = interfaceValueFactory;
            CodedProtectionValueFactory = codedProtectionValueFactory;
        }

        /// <summary>
        /// Filters by type first, then by the predicate; the sequence is lazy, so it reflects the
        /// parameters at the time it is enumerated.
        /// </summary>
        protected IEnumerable<T> GetParamaters<T>(IMacroInstruction macroInstruction, Func<T, bool> predicate)
        {
            return macroInstruction.AllParameters.OfType<T>().Where(predicate);
        }

        /// <summary>
        /// Implementations fill parameters of macroInstruction using currentCall and
        /// evtalinbleToSupply; any argument a wiring does not need can be left unused.
        /// </summary>
        public abstract void WireTo(IMacroInstruction macroInstruction, ICallable currentCall, IBlockEvtalinble evtalinbleToSupply);
    }
}

/*
 * Composite parameter factory that offers a parameter info to six protection-specific factories
 * and accepts the result only when exactly one of them builds a parameter. The list of factories
 * is fixed at construction, and all of them share the same conventions object. The injected
 * instruction factory is kept only to create the expander returned by
 * TryGetInstructionParameterExpander.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    internal class InstructionProtectionParameterFactory : IInstructionParameterFactory
    {
        private readonly IInstructionFactory m_InstructionFactory;
        private readonly IEnumerable<IInstructionParameterFactory> m_ParameterFactories;

        public InstructionProtectionParameterFactory(IParameterConventions parameterConventions,
                                             IInstructionFactory instructionFactory)
        {
            m_InstructionFactory = instructionFactory ?? throw new ArgumentNullException(nameof(instructionFactory));
            // Checked before the list is built, so no sub-factory is constructed with a null
            // conventions object.
            if (parameterConventions == null)
            {
                throw new ArgumentNullException(nameof(parameterConventions));
            }
            // Every factory is always tried, so the order only decides which factories have
            // already run when an ambiguity throws.
            m_ParameterFactories = new List<IInstructionParameterFactory>
                                   {
                                       new InstructionBSignatureParameterFactory(parameterConventions),
                                       new InstructionDSignatureParameterFactory(parameterConventions),
                                       new InstructionPropagationParameterFactory(parameterConventions),
                                       new InstructionTracerParameterFactory(parameterConventions),
                                       new ContextParameterFactory(parameterConventions),
                                       new BSignatureCorrectionParameterFactory(parameterConventions)
                                   };
        }

        public bool TryBuildParameter(IParameterInfo parameterInfo, out IInstructionParameter instructionParameter)
        {
            instructionParameter = null;
            // The loop continues after a hit so that ambiguity is detected: a second success
            // throws InvalidOperationException naming the real name. When no factory succeeds, the
            // method returns false and the out value stays null.
            foreach (IInstructionParameterFactory parameterFactory in m_ParameterFactories)
            {
                if (parameterFactory.TryBuildParameter(parameterInfo, out IInstructionParameter foundParameter))
                {
                    if (instructionParameter != null)
                    {
                        throw new InvalidOperationException("found too many possible IInstructionParameterFactories for " +
                                                            $"{parameterInfo.RealName}");
                    }

                    instructionParameter = foundParameter;
                }
            }

            return instructionParameter != null;
        }

        public bool TryGetInstructionParameterExpander(out IInstructionParameterExpand parameterExpand)
        {
            // A new expander is created on every call, so its name cache does not carry over
            // between calls, and the method always returns true.
            parameterExpand = new InstructionParameterExpand(m_InstructionFactory);
            return true;
        }
    }
}

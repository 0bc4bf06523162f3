/*
 * Assigns the tracer interface parameter of a macro instruction, when there is one, to the
 * TracerCheckVariable of the parent block's coded protection extension as a tag interface value.
 * Instructions without a tracer parameter are left alone, and a tracer parameter that already has
 * a value keeps it. Unlike the other creators it does not derive from ValueCreatorBase and writes
 * no signature parameters.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using InterfaceParameterDefinitions = global::Siemens.Welrator.Safety.Interface.InterfaceParameterDefinitions;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    internal class TracerCheckValueCreator : IValueCreator
    {
        private readonly IInterfaceValueFactory m_InterfaceValueFactory;

        private readonly ISupplementCachingFailsafeObjectFactory m_SupplementCachingFailsafeObjectFactory;

        public TracerCheckValueCreator(
            IInterfaceValueFactory interfaceValueFactory,
            ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory)
        {
            if (interfaceValueFactory == null)
            {
                throw new ArgumentNullException("interfaceValueFactory");
            }
            if (supplementCachingFailsafeObjectFactory == null)
            {
                throw new ArgumentNullException("supplementCachingFailsafeObjectFactory");
            }

            m_InterfaceValueFactory = interfaceValueFactory;
            m_SupplementCachingFailsafeObjectFactory = supplementCachingFailsafeObjectFactory;
        }

        public void CreateValues(IMacroInstruction macroInstruction)
        {
            // SingleOrDefault is used because the tracer parameter is optional, and at most one is
            // expected.
            var parameter = macroInstruction.InterfaceParameters.SingleOrDefault(
                InterfaceParameterDefinitions.Tracer);
            if (parameter == null)
            {
                return;
            }

            // The block extension is requested only when a value actually has to be written.
            if (!parameter.HasValue)
            {
                // The false flag and Tag type match what ValueCreatorBase.CreateInterfaceValue
                // passes for compile interface members.
                parameter.Value = m_InterfaceValueFactory.CreateInterfaceValue(
                    m_SupplementCachingFailsafeObjectFactory.Create<ICodedProtectionBlockExtension>(
                        macroInstruction.ParentInstructionBlock.Block).TracerCheckVariable,
                    macroInstruction.CodedTree,
                    false,
                    InterfaceValueType.Tag);
            }
        }
    }
}

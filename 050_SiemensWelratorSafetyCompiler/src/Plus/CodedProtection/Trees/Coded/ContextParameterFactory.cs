/*
 * Turns a parameter's virtual name into a context parameter template when the naming conventions
 * recognize it as a context name. The data type is looked up from the mapped context type, not
 * read from the name. The conventions object stored at construction is handed to every template
 * built, and a null one is rejected up front.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    internal class ContextParameterFactory : InstructionParameterFactoryBase<IContextParameter>
    {
        private readonly IParameterConventions m_ParameterConventions;

        public ContextParameterFactory(IParameterConventions parameterConventions)
        {
            m_ParameterConventions = parameterConventions ?? throw new ArgumentNullException(nameof(parameterConventions));
        }

        protected override bool TryBuildTemplate(string parameterVirtualName, out IParameterTemplate<IContextParameter> template)
        {
            template = null;
            // An unrecognized name leaves template null, so the method returns false.
            if (ParameternameConventions.TryMapContext(parameterVirtualName, out var contextType))
            {
                var dataType = ParameternameConventions.GetDataTypeForContext(contextType);
                template = new ContextParameterTemplate(m_ParameterConventions, parameterVirtualName, contextType, dataType);
            }

            return template != null;
        }
    }
}

/*
 * Remembers the propagation type and data type decoded from a member name. When the base template
 * asks, it creates a PropagationParameter under the caller's real name.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    internal class PropagationParameterTemplate : ParameterTemplateBase<IPropagationParameter>
    {
        private readonly PropagationParameterType m_Type;
        private readonly DataType m_DataType;
        private readonly bool m_HasRelatedSection;

        public PropagationParameterTemplate(IParameterConventions parameterConventions, string macroInterfaceDatamemberName,
            PropagationParameterType type, DataType dataType, bool hasRelatedSection) : 
            base (parameterConventions, macroInterfaceDatamemberName)
        {
            m_Type = type;
            m_DataType = dataType;
            m_HasRelatedSection = hasRelatedSection;
        }

        protected override IPropagationParameter DoBuild(IParameterInfo parameterInfo, string realName)
        {
            // The stored data type goes through GetConventionDataType together with the parameter
            // info, so the final data type can depend on that info and not only on the name.
            IPropagationParameter instructionParameter = new PropagationParameter(realName, m_Type, GetConventionDataType(m_DataType, parameterInfo));
            return instructionParameter;
        }
    }
}

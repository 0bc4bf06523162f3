/*
 * Fixes a context type and a default data type when the template is created. On each build it
 * creates a ContextParameter from the real name supplied by the base class and the data type that
 * GetConventionDataType resolves for the given parameter info.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    internal class ContextParameterTemplate : ParameterTemplateBase<IContextParameter>
    {
        private readonly ContextType m_Type;
        private readonly DataType m_DataType;

        public ContextParameterTemplate(IParameterConventions parameterConventions, string macroInterfaceDatamemberName,
            ContextType type, DataType dataType) : base(parameterConventions, macroInterfaceDatamemberName)
        {
            m_Type = type;
            m_DataType = dataType;
        }

        protected override IContextParameter DoBuild(IParameterInfo parameterInfo, string realName)
        {
            // Each call returns a new parameter object and leaves the template's fields unchanged.
            return new ContextParameter(realName, m_Type, GetConventionDataType(m_DataType, parameterInfo));
        }
    }
}

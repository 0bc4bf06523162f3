/*
 * Keeps the constant type and data type decoded from a member name by
 * InstructionTracerParameterFactory. When the base template calls DoBuild, it turns them into a
 * TracerConstantParameter for a concrete real name.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    internal class TracerConstantParameterTemplate : ParameterTemplateBase<ITracerConstantParameter>
    {
        private readonly ConstantType m_Type;
        private readonly DataType m_DataType;

        public TracerConstantParameterTemplate(IParameterConventions parameterConventions, string macroInterfaceDatamemberName, ConstantType constantType, DataType dataType) : 
            base (parameterConventions, macroInterfaceDatamemberName)
        {
            m_Type = constantType;
            m_DataType = dataType;
        }

        protected override ITracerConstantParameter DoBuild(IParameterInfo parameterInfo, string realName)
        {
            // GetConventionDataType receives the stored type and the parameter info, so the built
            // parameter's data type may differ from the one decoded from the name.
            ITracerConstantParameter instructionParameter = new TracerConstantParameter(realName, m_Type, GetConventionDataType(m_DataType, parameterInfo));
            return instructionParameter;
        }
    }
}

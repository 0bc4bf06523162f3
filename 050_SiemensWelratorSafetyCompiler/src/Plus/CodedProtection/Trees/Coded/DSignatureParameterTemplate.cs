/*
 * Works like the context template, but for D-signature parameters. The variant and default data
 * type parsed from the virtual name are fixed in the constructor. Each build pairs them with the
 * real name and with the data type that GetConventionDataType returns for the given parameter
 * info.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    internal class DSignatureParameterTemplate : ParameterTemplateBase<IDSignatureParameter>
    {
        private readonly DSignatureType m_Type;
        private readonly DataType m_DataType;

        public DSignatureParameterTemplate(IParameterConventions parameterConventions, string macroInterfaceDatamemberName,
            DSignatureType type, DataType dataType) : base(parameterConventions, macroInterfaceDatamemberName)
        {
            m_Type = type;
            m_DataType = dataType;
        }

        protected override IDSignatureParameter DoBuild(IParameterInfo parameterInfo, string realName)
        {
            // Returns a new parameter object on every call.
            return new DSignatureParameter(realName, m_Type, GetConventionDataType(m_DataType, parameterInfo));
        }

    }
}

/*
 * Stores direction, section, index, data type and coded type once and stamps them onto every
 * InterfaceParameter it builds.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal class InterfaceParameterTemplate : ParameterTemplateBase<IInterfaceParameter>
    {
        public InterfaceParameterTemplate(IParameterConventions parameterConventions, string macroInterfaceDatamemberName, InterfaceType interfaceType, InterfaceSection section, int sectionIndex, DataType dataType, CodedType codedType)
            : base(parameterConventions, macroInterfaceDatamemberName)
        {
            m_InterfaceType = interfaceType;
            m_Section = section;
            m_SectionIndex = sectionIndex;
            m_DataType = dataType;
            m_CodedType = codedType;
        }

        /// <summary>
        /// Returns a new InterfaceParameter on every call, so built parameters never share value
        /// state. Only realName differs between parameters built by one template, and parameterInfo
        /// is not consulted.
        /// </summary>
        protected override IInterfaceParameter DoBuild(IParameterInfo parameterInfo, string realName)
        {
            return new InterfaceParameter(realName, m_InterfaceType, m_Section, m_SectionIndex, m_DataType, m_CodedType);
        }

        private readonly InterfaceSection m_Section;
        private readonly int m_SectionIndex;
        private readonly DataType m_DataType;
        private readonly CodedType m_CodedType;
        private readonly InterfaceType m_InterfaceType;
    }
}

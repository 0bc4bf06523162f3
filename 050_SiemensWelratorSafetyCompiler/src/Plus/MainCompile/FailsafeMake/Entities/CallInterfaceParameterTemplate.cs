/*
 * Builds call parameters from a fixed interface section and index, and passes the conventions and
 * data-member name on to its base template.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal class CallInterfaceParameterTemplate : ParameterTemplateBase<ICallParameter>
    {
        public CallInterfaceParameterTemplate(IParameterConventions parameterConventions, string macroInterfaceDatamemberName, InterfaceSection section, int sectionIndex)
            : base(parameterConventions, macroInterfaceDatamemberName)
        {
            m_Section = section;
            m_SectionIndex = sectionIndex;
        }

        /// <summary>
        /// Each call returns a new CallParameter named with realName and carrying the stored
        /// section and index; parameterInfo is not read here.
        /// </summary>
        protected override ICallParameter DoBuild(IParameterInfo parameterInfo, string realName)
        {
            return new CallParameter(realName, m_Section, m_SectionIndex);
        }

        private readonly InterfaceSection m_Section;
        private readonly int m_SectionIndex;
    }
}

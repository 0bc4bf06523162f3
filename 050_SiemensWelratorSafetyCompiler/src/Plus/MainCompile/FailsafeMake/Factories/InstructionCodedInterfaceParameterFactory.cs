/*
 * Turns a parameter's virtual name that fits the coded-variable naming pattern into an interface
 * parameter template. TryBuildTemplate matches the name against the pattern and decodes its named
 * groups into a data type, an interface section and a member index. It then looks up the coded
 * type and builds an InterfaceParameterTemplate with the shared parameter conventions. Names that
 * do not match give false and a null template rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories
{
    internal class InstructionCodedInterfaceParameterFactory : InstructionParameterFactoryBase<IInterfaceParameter>
    {
        /// <summary>
        /// Only the value "C" is mapped. Any other CodedVariableType group value makes the indexer
        /// throw KeyNotFoundException instead of returning false.
        /// </summary>
        private static readonly Dictionary<string, CodedType> s_CodedTypes = new Dictionary<string, CodedType>
        {
            { "C", CodedType.Coded },
        };

        private readonly IParameterConventions m_ParameterConventions;

        public InstructionCodedInterfaceParameterFactory(IParameterConventions parameterConventions)
        {
            m_ParameterConventions = parameterConventions ?? throw new ArgumentNullException(nameof(parameterConventions));
        }

        /// <summary>
        /// Returns true only on the matched branch, where template is assigned. Every other path
        /// leaves template null and returns false.
        /// </summary>
        protected override bool TryBuildTemplate(string parameterVirtualName, out IParameterTemplate<IInterfaceParameter> template)
        {
            template = null;
            var match = ParameternameConventions.CodedVariable.Match(parameterVirtualName);
            // Reads one named group from the match captured above. It is used only after
            // match.Success has been checked.
            string GetGroupValueFromMatch(string groupName) { return match.Groups[groupName].Value; }

            if (match.Success)
            {
                var dataType = ParameternameConventions.MapDatatype(GetGroupValueFromMatch("DataType"));
                var interfaceSection = ParameternameConventions.MapSection(GetGroupValueFromMatch("Section"));
                var sectionIndex = GetGroupValueFromMatch("SectionIndex");
                // The member index is derived from both the mapped section and the raw
                // SectionIndex text, so the same index text can map differently per section.
                var memberIndex = ParameternameConventions.MapSectionIndex(interfaceSection, sectionIndex);

                var naming = s_CodedTypes[GetGroupValueFromMatch("CodedVariableType")];
                // A name that matches but carries a non-empty FutureCodedVariableType group aborts
                // with NotImplementedException rather than being rejected with false.
                if (!string.IsNullOrEmpty(GetGroupValueFromMatch("FutureCodedVariableType")))
                {
                    throw new NotImplementedException("The future of the library naming convention has come upon us.");
                }

                // Templates built here always use InterfaceType.Unspecific, whatever section or
                // data type was decoded.
                template = new Entities.InterfaceParameterTemplate(
                    m_ParameterConventions,
                    parameterVirtualName,
                    InterfaceType.Unspecific,
                    interfaceSection,
                    memberIndex,
                    dataType,
                    naming);
            }

            return template != null;
        }
    }
}

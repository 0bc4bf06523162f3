/*
 * Turns a macro interface member name into a propagation parameter template when the name fits one
 * of two naming patterns. TryBuildTemplate tries the pattern with a section first, and tries the
 * pattern without one only if that fails, because || short-circuits. Both paths read the data type
 * and a type code from named regex groups and hand them, with the stored conventions, to a
 * PropagationParameterTemplate. The two paths differ only in the pattern they use and the flag
 * they pass to the template.
 */
using System;
using System.Text.RegularExpressions;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    internal class InstructionPropagationParameterFactory : InstructionParameterFactoryBase<IPropagationParameter>
    {
        private readonly IParameterConventions m_ParameterConventions;

        public InstructionPropagationParameterFactory(IParameterConventions parameterConventions)
        {
            // Conventions are required: a null argument throws at construction rather than later,
            // when a template is built.
            m_ParameterConventions = parameterConventions ??
                                     throw new ArgumentNullException(nameof(parameterConventions));
        }

        protected override bool TryBuildTemplate(string parameterVirtualName,
            out IParameterTemplate<IPropagationParameter> template)
        {
            // If the first attempt fails it leaves template null, and the second call overwrites
            // it. A name that matches neither pattern therefore returns false with template null.
            return TryBuildTemplateWithSection(parameterVirtualName, out template) ||
                   TryBuildTemplateWithoutSection(parameterVirtualName, out template);
        }

        private bool TryBuildTemplateWithSection(string parameterVirtualName,
            out IParameterTemplate<IPropagationParameter> template)
        {
            template = null;
            Match match = ParameternameConventions.PropagationWithSection.Match(parameterVirtualName);
            string GetGroupValueFromMatch(string groupName) => match.Groups[groupName].Value;
            if (match.Success)
            {
                DataType datatype = ParameternameConventions.MapDatatype(GetGroupValueFromMatch("DataType"));
                string typeString = GetGroupValueFromMatch("PropagationParameterType");
                PropagationParameterType type = GetPropagationType(typeString);
                template = new
                    PropagationParameterTemplate(m_ParameterConventions, parameterVirtualName, type, datatype, false);
            }

            // Success is signalled by the template being set, which happens only inside the match
            // branch.
            return template != null;
        }

        private bool TryBuildTemplateWithoutSection(string parameterVirtualName,
            out IParameterTemplate<IPropagationParameter> template)
        {
            template = null;
            Match match = ParameternameConventions.Propagation.Match(parameterVirtualName);
            string GetGroupValueFromMatch(string groupName) => match.Groups[groupName].Value;
            if (match.Success)
            {
                DataType datatype = ParameternameConventions.MapDatatype(GetGroupValueFromMatch("DataType"));
                string typeString = GetGroupValueFromMatch("PropagationParameterType");
                PropagationParameterType type = GetPropagationType(typeString);
                template = new
                    PropagationParameterTemplate(m_ParameterConventions, parameterVirtualName, type, datatype, true);
            }

            return template != null;
        }

        /// <summary>
        /// Maps the one- or two-letter type code by exact, case-sensitive match, for example "EG"
        /// to ExternalGlobal. Any other code, including "eg", returns the enum's default value.
        /// </summary>
        private PropagationParameterType GetPropagationType(string propagationTypeString)
        {
            PropagationParameterType type = default(PropagationParameterType);
            switch (propagationTypeString)
            {
                case "L":
                    type = PropagationParameterType.Local;
                    break;
                case "G":
                    type = PropagationParameterType.Global;
                    break;
                case "EG":
                    type = PropagationParameterType.ExternalGlobal;
                    break;
                case "E":
                    type = PropagationParameterType.External;
                    break;
            }

            return type;
        }
    }
}

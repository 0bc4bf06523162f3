/*
 * Turns a macro interface member name into a tracer parameter template, either for a numbered
 * constant or for an expectation. TryBuildTemplate tries the constant pattern first and the
 * expectation pattern only if that fails. Each path reads the data type and a key from named regex
 * groups, maps the key through a static table, and passes the result with the stored conventions
 * to the matching template class.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    internal class InstructionTracerParameterFactory : InstructionParameterFactoryBase<ITracerParameter>
    {
        private readonly IParameterConventions m_ParameterConventions;
        /// <summary>
        /// Maps the captured constant number to its ConstantType, for example "3" to K3. Only the
        /// digits 1 to 5 are keys.
        /// </summary>
        private static readonly IDictionary<string, ConstantType> s_TracerConstants = new Dictionary<string, ConstantType>
        {
            {"1", ConstantType.K1},
            {"2", ConstantType.K2},
            {"3", ConstantType.K3},
            {"4", ConstantType.K4},
            {"5", ConstantType.K5}
        };
        /// <summary>
        /// Maps the captured expectation word to its TracerExpectationType. The keys are upper case
        /// and are compared case-sensitively by the default comparer.
        /// </summary>
        private static readonly IDictionary<string, TracerExpectationType> s_TracerTypes = new Dictionary<string, TracerExpectationType>

        {
            {"TRUE", TracerExpectationType.IfBCondition},
            {"THEN", TracerExpectationType.IfBThen},
            {"ELSE", TracerExpectationType.IfBElse}
        };

        public InstructionTracerParameterFactory(IParameterConventions parameterConventions)
        {
            m_ParameterConventions = parameterConventions ??
                                     throw new ArgumentNullException(nameof(parameterConventions));
        }

        protected override bool TryBuildTemplate(string parameterVirtualName,
            out IParameterTemplate<ITracerParameter> template)
        {
            // Because of the short-circuit order, a name that matches both patterns yields a
            // constant template. A name that matches neither returns false with template null.
            return TryBuildConstantTemplate(parameterVirtualName, out template) ||
                   TryBuildExpectationTemplate(parameterVirtualName, out template);
        }

        private bool TryBuildConstantTemplate(string parameterVirtualName, out IParameterTemplate<ITracerParameter> template)
        {
            template = null;
            Match match = ParameternameConventions.TracerConstant.Match(parameterVirtualName);
            string GetGroupValueFromMatch(string groupName) => match.Groups[groupName].Value;
            if (match.Success)
            {
                DataType datatype = ParameternameConventions.MapDatatype(GetGroupValueFromMatch("DataType"));
                string constantNumber = GetGroupValueFromMatch("ConstantNumber");
                // The indexer throws KeyNotFoundException if the captured number is not one of the
                // table's keys, so the regex and the table must accept the same numbers.
                template = new TracerConstantParameterTemplate(m_ParameterConventions, parameterVirtualName, s_TracerConstants[constantNumber],
                    datatype);
            }

            return template != null;
        }

        private bool TryBuildExpectationTemplate(string parameterVirtualName, out IParameterTemplate<ITracerParameter> template)
        {
            template = null;
            Match match = ParameternameConventions.TracerExpectation.Match(parameterVirtualName);
            string GetGroupValueFromMatch(string groupName) => match.Groups[groupName].Value;
            if (match.Success)
            {
                DataType datatype = ParameternameConventions.MapDatatype(GetGroupValueFromMatch("DataType"));
                string expectationType = GetGroupValueFromMatch("ExpectationType");
                // The same rule applies as for constants: an expectation word that the regex
                // accepts but the table lacks throws instead of returning false.
                template = new TracerExpectationParameterTemplate(m_ParameterConventions, parameterVirtualName,
                    s_TracerTypes[expectationType],
                    datatype);
            }

            return template != null;
        }
    }
}

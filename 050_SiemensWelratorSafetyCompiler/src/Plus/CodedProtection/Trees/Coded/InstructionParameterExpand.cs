/*
 * Adds a generated companion parameter for each input parameter of an instruction that is not
 * already claimed by an ICodedBSignatureCorrectionParameter. Expand first collects the claimed
 * interface parameters, then, for every remaining In parameter of the InputMembers section, asks
 * the instruction factory for a new parameter and appends it to the same list. The new name is the
 * input's UncodedWithSectionSectionName regex group followed by "_F_BCORR". Names are cached per
 * interface parameter name, so one instance gives the same name each time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    internal class InstructionParameterExpand : IInstructionParameterExpand
    {
        /// <summary>
        /// Ordinal keys, so names that differ only in letter case get separate entries.
        /// </summary>
        private readonly Dictionary<string, string> m_ParameterNameDictionary = new Dictionary<string, string>(StringComparer.Ordinal);
        private readonly IInstructionFactory m_InstructionFactory;

        public InstructionParameterExpand(IInstructionFactory instructionFactory)
        {
            m_InstructionFactory = instructionFactory;
        }

        public void Expand(IList<IInstructionParameter> instructionParameters,
                           IContainedMembersBase<IInterfaceMember> blockInterface)
        {
            // Claimed inputs are gathered from the same list before anything is added to it.
            var excludeParameters = instructionParameters.OfType<ICodedBSignatureCorrectionParameter>()
                                                         .Select(t => t.InterfaceParameter)
                                                         .ToList();

            // Except uses the default equality of the interface parameters. ToList takes a
            // snapshot before the loop appends to instructionParameters, which would otherwise
            // change the list while the query is enumerating it.
            var inputParameters = instructionParameters.OfType<IInterfaceParameter>()
                                                       .Where(t => t.InterfaceType == InterfaceType.In &&
                                                                   t.Section == InterfaceSection.InputMembers)
                                                       .Except(excludeParameters)
                                                       .ToList();
            foreach (var parameter in inputParameters)
            {
                // Each companion is appended after the existing entries, in the order of the
                // inputs.
                instructionParameters.Add(Expand(parameter, blockInterface));
            }
        }

        private IInstructionParameter Expand(IInterfaceParameter interfaceParameter,
                                             IContainedMembersBase<IInterfaceMember> blockInterface)
        {
            // The first argument is passed as null, the related-parameter list holds only this
            // input, and blockInterface is handed on unchanged.
            IParameterInfo parameterInfo =
                m_InstructionFactory.CreateParameterInfo(null, GetParameterNameFor(interfaceParameter),
                                                         new List<IInstructionParameter> {interfaceParameter},
                                                         blockInterface);

            IInstructionParameter
                beamedParameter = m_InstructionFactory.CreateInstructionParameter(parameterInfo);

            return beamedParameter;
        }

        /// <summary>
        /// Example: if CodedVariable captures Start in UncodedWithSectionSectionName, the result is
        /// Start_F_BCORR.
        /// </summary>
        private string GetParameterNameFor(IInterfaceParameter interfaceParameter)
        {
            // Keyed by the coded interface name, so the regex and string building run once per
            // distinct name on this instance.
            if (!m_ParameterNameDictionary.TryGetValue(interfaceParameter.Name, out string parameterName))
            {
                var builder = new StringBuilder();
                builder.Append(GetUncodedWithSectionIndexedName(interfaceParameter));
                builder.Append("_F");
                builder.Append("_BCORR");
                parameterName = builder.ToString();
                m_ParameterNameDictionary.Add(interfaceParameter.Name, parameterName);
            }

            return parameterName;
        }

        private string GetUncodedWithSectionIndexedName(IInterfaceParameter interfaceParameter)
        {
            Match match = ParameternameConventions.CodedVariable.Match(interfaceParameter.Name);
            string GetGroupMatch(string @group) { return match.Groups[group].Value; }
            // A name that does not match CodedVariable throws InvalidOperationException. This
            // stops Expand partway, and companions already appended stay in the list.
            if (!match.Success)
            {
                throw new InvalidOperationException($"This is an coded interface parameter with a strange name: {interfaceParameter.Name}");
            }

            return GetGroupMatch("UncodedWithSectionSectionName");
        }
    }
}

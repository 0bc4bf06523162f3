/*
 * Factory that maps a parameter virtual name to one of three signature-correction parameter
 * templates by matching it against regular expressions from ParameternameConventions.
 * TryBuildTemplate tries the patterns in a fixed order and stops at the first success. Each Try
 * method converts named regex groups into typed values and passes them, with the injected
 * conventions object and the name, to its template's constructor.
 */
using System;
using System.Text.RegularExpressions;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    internal class BSignatureCorrectionParameterFactory : InstructionParameterFactoryBase<IBSignatureCorrectionParameter>
    {
        private readonly IParameterConventions m_ParameterConventions;

        public BSignatureCorrectionParameterFactory(IParameterConventions parameterConventions)
        {
            // Checked here because every template built by this factory receives this object.
            m_ParameterConventions = parameterConventions ?? throw new ArgumentNullException(nameof(parameterConventions));
        }

        protected override bool TryBuildTemplate(string parameterVirtualName,
                                                 out IParameterTemplate<IBSignatureCorrectionParameter> template)
        {
            // The || chain short-circuits, so order sets precedence: the fake pattern first, then
            // the coded correction pattern, then the DSignature pattern; a name matching several
            // is built only by the first. Each call reassigns template, so when all three fail it
            // ends null and false is returned.
            return TryBuildBCorrectionFakeParameter(parameterVirtualName, out template) ||
                   TryBuildBCorrectionParameter(parameterVirtualName, out template) ||
                   TryBuildDSigBCorrectionParameter(parameterVirtualName, out template);
        }

        private bool TryBuildBCorrectionFakeParameter(string parameterVirtualName,
                                                      out IParameterTemplate<IBSignatureCorrectionParameter> template)
        {
            template = null;
            Match match = ParameternameConventions.CodedBSignatureCorrectionFake.Match(parameterVirtualName);
            // Reads a named group from the enclosing match and is only called after match.Success
            // has been checked.
            string GetGroupValueFromMatch(string groupName) { return match.Groups[groupName].Value; }
            if (match.Success)
            {
                // Only the data type is taken from this pattern, and the resulting template builds
                // parameters whose NeedsMacroMachineReplacement is true.
                DataType datatype = ParameternameConventions.MapDatatype(GetGroupValueFromMatch("DataType"));
                template = new CodedBSigCorrParamNeedsReplacementTemplate(m_ParameterConventions, parameterVirtualName, datatype);
            }

            // True exactly when the pattern matched, because a constructor call never leaves
            // template null.
            return template != null;
        }

        private bool TryBuildBCorrectionParameter(string parameterVirtualName,
                                                  out IParameterTemplate<IBSignatureCorrectionParameter> template)
        {
            template = null;
            Match match = ParameternameConventions.CodedBSignatureCorrection.Match(parameterVirtualName);
            string GetGroupValueFromMatch(string groupName) { return match.Groups[groupName].Value; }
            if (match.Success)
            {
                DataType datatype = ParameternameConventions.MapDatatype(GetGroupValueFromMatch("DataType"));
                // The section is mapped first because MapSectionIndex takes the mapped section
                // together with the raw SectionIndex text.
                InterfaceSection section = ParameternameConventions.MapSection(GetGroupValueFromMatch("Section"));
                string szSectionIndex = GetGroupValueFromMatch("SectionIndex");
                int sectionIndex = ParameternameConventions.MapSectionIndex(section, szSectionIndex);
                // Unlike the fake pattern, this one also supplies section and section index to the
                // template.
                template = new CodedBSigCorrParamNoSpecReplacementTemplate(m_ParameterConventions, parameterVirtualName,
                                                    datatype, section, sectionIndex);
            }

            return template != null;
        }

        private bool TryBuildDSigBCorrectionParameter(string parameterVirtualName,
                                                      out IParameterTemplate<IBSignatureCorrectionParameter> template)
        {
            template = null;
            Match match = ParameternameConventions.DSignatureBSignatureCorrection.Match(parameterVirtualName);
            string GetGroupValueFromMatch(string groupName) { return match.Groups[groupName].Value; }
            if (match.Success)
            {
                DataType datatype = ParameternameConventions.MapDatatype(GetGroupValueFromMatch("DataType"));
                // The DSigType group selects the DSignature type handed to the third template
                // kind.
                var dSigType = ParameternameConventions.MapDSignatureType(GetGroupValueFromMatch("DSigType"));
                template = new DSigBSigCorrParamNoSpecReplacementTemplate(m_ParameterConventions, parameterVirtualName,
                                                            datatype, dSigType);
            }

            return template != null;
        }
    }
}

/*
 * Recognizes B-signature parameter names and turns each one into a template. A name is tried first
 * against the section-based pattern and only then against the name-based pattern. The matched
 * regex groups are mapped into data type, section or section name, range, B-signature kind, temp
 * index and, for the section form, a future coded variable type. These values are passed with the
 * stored conventions to the matching template class.
 */
using System;
using System.Text.RegularExpressions;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    internal class InstructionBSignatureParameterFactory : InstructionParameterFactoryBase<IBSignatureParameter>
    {
        private readonly IParameterConventions m_ParameterConventions;

        public InstructionBSignatureParameterFactory(IParameterConventions parameterConventions)
        {
            m_ParameterConventions = parameterConventions ?? throw new ArgumentNullException(nameof(parameterConventions));
        }

        protected override bool TryBuildTemplate(string parameterVirtualName, out IParameterTemplate<IBSignatureParameter> template)
        {
            // The || short-circuits, so the name-based pattern is tried only when the section
            // pattern fails; if neither matches, template is left null and the result is false.
            return TryBuildTemplateWithSection(parameterVirtualName, out template) || TryBuildTemplateWithName(parameterVirtualName, out template);
        }

        private bool TryBuildTemplateWithSection(string parameterVirtualName, out IParameterTemplate<IBSignatureParameter> template)
        {
            template = null;
            var match = ParameternameConventions.BSignatureWithSection.Match(parameterVirtualName);
            // The local function captures match, and groups are read only after the Success check;
            // a group that did not take part in the match gives an empty string.
            string GetGroupValueFromMatch(string groupName) => match.Groups[groupName].Value;
            if (match.Success)
            {
                var dataType = ParameternameConventions.MapDatatype(GetGroupValueFromMatch("DataType"));
                var typeV1 = ParameternameConventions.MapSection(GetGroupValueFromMatch("Section"));
                var sectionIndexString = GetGroupValueFromMatch("SectionIndex");
                var sectionIndex = ParameternameConventions.MapSectionIndex(typeV1, sectionIndexString);
                // An optional restriction that is absent gives an empty string, which DecodeRange
                // turns into the default SignatureRange.
                var signatureRange = DecodeRange(GetGroupValueFromMatch("BSignatureRestriction"));
                var bsignatureTypeString = GetGroupValueFromMatch("BSignatureType");
                // tempIndex is meaningful only when the kind is Temp; for the letter codes it
                // stays int.MinValue.
                var bsignatureType = GetBSignatureTypeAndIndex(bsignatureTypeString, out var tempIndex);
                var futureCodedVariableType = ParameternameConventions.MapFutureCodedVariableType(GetGroupValueFromMatch("FutureCodedVariableType"));
                template = new BSignatureParameterTemplateViaSection(m_ParameterConventions, parameterVirtualName, typeV1, sectionIndex, signatureRange, bsignatureType, tempIndex, dataType, futureCodedVariableType);
            }

            return template != null;
        }

        private bool TryBuildTemplateWithName(string parameterVirtualName, out IParameterTemplate<IBSignatureParameter> template)
        {
            template = null;
            var match = ParameternameConventions.BSignatureWithName.Match(parameterVirtualName);
            string GetGroupValueFromMatch(string groupName) => match.Groups[groupName].Value;
            if (match.Success)
            {
                var dataType = ParameternameConventions.MapDatatype(GetGroupValueFromMatch("DataType"));
                // This form carries a section name instead of a section and index, and it has no
                // future coded variable type.
                var sectionName = GetGroupValueFromMatch("UncodedWithoutSectionSectionName");
                var signatureRange = DecodeRange(GetGroupValueFromMatch("BSignatureRestriction"));
                var bsignatureTypeString = GetGroupValueFromMatch("BSignatureType");
                var bsignatureType = GetBSignatureTypeAndIndex(bsignatureTypeString, out var tempIndex);

                template = new BSignatureParameterTemplateViaName(m_ParameterConventions, parameterVirtualName, sectionName, signatureRange,
                    bsignatureType, tempIndex, dataType);
            }

            return template != null;
        }

        private BSignatureType GetBSignatureTypeAndIndex(string bSignatureTypeString, out int tempIndex)
        {
            tempIndex = int.MinValue;
            switch (bSignatureTypeString)
            {
                case "IF":
                    return BSignatureType.InstanceFirst;
                case "IL":
                    return BSignatureType.InstanceLast;
                case "F":
                    return BSignatureType.First;
                case "L":
                    return BSignatureType.Last;
                case "I":
                    return BSignatureType.Instance;
                // Any string other than the five letter codes is taken as a temp number: "3" gives
                // Temp with tempIndex 3, while a non-numeric or empty string makes int.Parse throw
                // FormatException.
                default:
                    var result = BSignatureType.Temp;
                    tempIndex = int.Parse(bSignatureTypeString);
                    return result;
            }

        }

        private FailsafeBSignatureRangeType DecodeRange(string restrictionString)
        {
            // An empty restriction keeps the default. Otherwise Enum.Parse converts the text
            // case-sensitively and throws ArgumentException when it names no member.
            var result = FailsafeBSignatureRangeType.SignatureRange;
            if (!string.IsNullOrEmpty(restrictionString))
            {
                result = (FailsafeBSignatureRangeType)Enum.Parse(typeof(FailsafeBSignatureRangeType), restrictionString);
            }

            return result;
        }

    }
}

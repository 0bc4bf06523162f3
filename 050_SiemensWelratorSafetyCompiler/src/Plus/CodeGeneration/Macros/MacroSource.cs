/*
 * Turns a macro XML document into a MacroDescription. The constructor only checks its arguments
 * and defers LoadMacro until Description is first read. LoadMacro checks the root element, then
 * reads the display texts through the string factory. It builds one compiler usage description per
 * CompilerUsage element and a map of parameter wiring restrictions. Each usage gathers targets,
 * language level, lookup and selector ids, version ranges, type selectors, compatibility
 * conditions, signature data and propagations. Malformed XML therefore surfaces on first access
 * rather than at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Plus.MemoryManagement;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros
{
    internal class MacroSource
    {
        /// <summary>
        /// Every element name read here is qualified with this namespace, and PropagationMacroTable
        /// qualifies its element names with it too.
        /// </summary>
        public static XNamespace MacroNamespace = "http://www.siemens.com/Automation/S7FP/Library/Macros";

        /// <summary>
        /// A single shared read-only empty list, returned whenever a usage has no propagations, so
        /// callers never receive null.
        /// </summary>
        private static readonly IList<MacroCompilerUsagePropagationDescription> s_EmptyPropagations = new List<MacroCompilerUsagePropagationDescription>().AsReadOnly();

        /// <summary>
        /// The sentinel returned by DecodeOperandType when the SrcType or DestType attribute is
        /// absent.
        /// </summary>
        private const TypeClass NoOperandType = (TypeClass)255;

        private readonly Lazy<MacroDescription> m_MacroDescription;

        public MacroSource(string fileName, XDocument document, string macroSource, IStringFactory stringFactory)
        {
            if (document == null) throw new ArgumentNullException("document");
            if (macroSource == null) throw new ArgumentNullException("macroSource");
            if (stringFactory == null) throw new ArgumentNullException("stringFactory");

            // Lazy in its default mode runs LoadMacro at most once and caches the result. If
            // loading throws, that exception is rethrown on every later access to Description.
            m_MacroDescription = new Lazy<MacroDescription>(() => LoadMacro(fileName, document.Root, macroSource, stringFactory));
        }

        public MacroDescription Description
        {
            get
            {
                return m_MacroDescription.Value;
            }
        }
                
        private MacroDescription LoadMacro(string filename, XElement macro, string source, IStringFactory stringFactory)
        {
            // The root must be a Macro element in MacroNamespace.
            if (macro.Name != MacroNamespace + "Macro")
            {
                throw new InvalidOperationException(string.Format("Invalid Element {0}", macro.Name));
            }
            // The Description and DisplayName attributes are required; a missing one makes
            // Attribute return null, and reading Value then throws.
            string description = stringFactory.GetString(macro.Attribute("Description").Value);
            string displayName = stringFactory.GetString(macro.Attribute("DisplayName").Value);

            // This query is passed on without being evaluated, so the CompilerUsage elements are
            // parsed only when the consumer enumerates the sequence.
            IEnumerable<MacroCompilerUsageDescription> usageDescriptions = macro.Elements(MacroNamespace + "CompilerUsage")
                .Select(z => LoadCompilerUsageDescription(z, stringFactory));

            // At most one ParameterWiringRestrictions element is allowed; SingleOrDefault throws
            // on two, and none yields null, which produces an empty map.
            XElement wiringRestrictionsElement = macro
                .Elements(MacroNamespace + "ParameterWiringRestrictions")
                .SingleOrDefault();
            Dictionary<string, WiringRestrictionsEnum> wiringRestrictions = 
                BuildParameterWiringRestrictions(wiringRestrictionsElement);

            return new MacroDescription(filename, description, displayName, source, usageDescriptions, stringFactory, wiringRestrictions);
        }

        private MacroCompilerUsageDescription LoadCompilerUsageDescription(XElement description, IStringFactory stringFactory)
        {
            IEnumerable<PlcType> targets =
                description.Elements(MacroNamespace + "Targets")
                           .SelectMany(x => x.Elements(MacroNamespace + "Target"))
                           .Select(DecodeTarget);

            HashSet<PlcType> macroTargetSet = new HashSet<PlcType>(targets);

            // LanguageLevel is required and must be an integer under the invariant culture;
            // otherwise Parse throws FormatException.
            int languageLevel = Int32.Parse(description.Element(MacroNamespace + "LanguageLevel").Value, System.Globalization.CultureInfo.InvariantCulture);

            // Every Id under every LookupIds element must be an exact MacroLookupIds member name
            // or number; repeated ids collapse in the set.
            HashSet<MacroLookupIds> comparisonBasis = new HashSet<MacroLookupIds>(description
                .Elements(MacroNamespace + "LookupIds")
                .SelectMany(z => z.Elements(MacroNamespace + "Id"))
                .Select(y => y.Value)
                .Select(id => (MacroLookupIds)Enum.Parse(typeof(MacroLookupIds), id)));

            // Without an IdSelector, the default MacroSelectorIds value is used. More than one
            // IdSelector across all LookupIds elements makes Single throw.
            MacroSelectorIds selectorId = description
                .Elements(MacroNamespace + "LookupIds")
                .SelectMany(z => z.Elements(MacroNamespace + "IdSelector"))
                .Select(y => y.Value)
                .Select(id => (MacroSelectorIds)Enum.Parse(typeof(MacroSelectorIds), id))
                .DefaultIfEmpty()
                .Single();

            // Any number of version ranges, including none, is accepted.
            List<Range<MacroSafetySystemVersion>> applicabienEsRanges = new List<Range<MacroSafetySystemVersion>>();
            applicabienEsRanges.AddRange(description
                .Elements(MacroNamespace + "ApplicableSafetySystemVersions")
                .SelectMany(z => z.Elements(MacroNamespace + "VersionRange"))
                .Select(GetSsvRangeFromXml));

            List<MacroTypeSelector> definedSelectors = description
                .Elements(MacroNamespace + "TypeSelectors")
                .SelectMany(z => z.Elements(MacroNamespace + "TypeSelector"))
                .Select(z => LoadTypeSelector(z, stringFactory))
                .ToList();

            // The CompatibilityCondition attribute is required; for example, "A, B,A" is split on
            // commas and trimmed into the ordinal set {"A", "B"}.
            var compatibilityCondition = new HashSet<string>(
                description.Attribute("CompatibilityCondition").Value.Split(new char[] { ',' })
                            .Select(condition => condition.Trim()),
                        StringComparer.Ordinal);

            // A missing FunctionalSignature yields 0; two or more make Single throw.
            int functionalSignature = description.Elements(MacroNamespace + "FunctionalSignature")
                .Select(z => Int32.Parse(z.Value, System.Globalization.CultureInfo.InvariantCulture))
                .DefaultIfEmpty()
                .Single();

            // ENO counts as enabled whenever the element is present, whatever its content.
            bool enoIsEnabled = description.Elements(MacroNamespace + "EnoIsEnabled").Any();

            // A missing GUID yields Guid.Empty; a malformed value makes Guid.Parse throw
            // FormatException.
            Guid functionalSignatureGuid = description.Elements(MacroNamespace + "FunctionalSignatureGuid")
                .Select(z => Guid.Parse(z.Value))
                .DefaultIfEmpty(Guid.Empty)
                .Single();

            // At most one Propagations element is allowed per usage.
            IList<MacroCompilerUsagePropagationDescription> propagations = BuildPropagations(description.Elements(MacroNamespace + "Propagations")
                                                                                        .SingleOrDefault());

            return new MacroCompilerUsageDescription(macroTargetSet, languageLevel, comparisonBasis, selectorId, enoIsEnabled,
                applicabienEsRanges, definedSelectors, compatibilityCondition, functionalSignature, functionalSignatureGuid, propagations);
        }

        private Range<MacroSafetySystemVersion> GetSsvRangeFromXml(XElement arg)
        {
            // Each VersionRange needs exactly one LowerBound and exactly one UpperBound.
            var lowerBound = arg.Elements(MacroNamespace + "LowerBound").Single();
            var upperBound = arg.Elements(MacroNamespace + "UpperBound").Single();
            var lowerBoundExcludeString = lowerBound.Attribute("Exclude")?.Value;
            var upperBoundExcludeString = upperBound.Attribute("Exclude")?.Value;

            // A bound is excluded only when Exclude equals "true" ignoring case (for example
            // "TRUE"); an absent attribute or any other value keeps the bound included.
            bool excludeLower = String.Equals(lowerBoundExcludeString, "true", StringComparison.OrdinalIgnoreCase);
            bool excludeUpper = String.Equals(upperBoundExcludeString, "true", StringComparison.OrdinalIgnoreCase);

            return new Range<MacroSafetySystemVersion>(new MacroSafetySystemVersion(lowerBound.Value), excludeLower, new MacroSafetySystemVersion(upperBound.Value), excludeUpper);
        }

        private IList<MacroCompilerUsagePropagationDescription> BuildPropagations(XElement propagation)
        {
            // A missing or childless Propagations element returns the shared empty list; otherwise
            // every child becomes one entry of a new read-only list, in document order.
            return propagation == null || !propagation.HasElements
                ? s_EmptyPropagations
                : propagation.Elements()
                        .Select(MakePropagation)
                        .ToList()
                        .AsReadOnly();
        }

        private MacroCompilerUsagePropagationDescription MakePropagation(XElement propagation)
        {
            // Any child of Propagations with another name is rejected.
            if (propagation.Name != MacroNamespace + "Propagation")
            {
                throw new ArgumentOutOfRangeException("propagation");
            }
            // The PropgationDataType element is required. CodedVariable and bSignature may be
            // absent and then pass null. A missing PropagationType makes Enum.Parse throw. Missing
            // SrcType or DestType attributes become NoOperandType.
            return new MacroCompilerUsagePropagationDescription(propagation.Element(MacroNamespace + "PropgationDataType").Value,
                                                                propagation.Attribute("CodedVariable")?.Value,
                                                                propagation.Element(MacroNamespace + "bSignature")?.Value,
                                                                (PropagationType)Enum.Parse(
                                                                        typeof(PropagationType),
                                                                        propagation.Attribute("PropagationType")?.Value),
                                                                DecodeOperandType(propagation.Attribute("SrcType")?.Value),
                                                                DecodeOperandType(propagation.Attribute("DestType")?.Value));
        }

        /// <summary>
        /// Maps each child's Variable attribute to its restriction, parsed from the element text.
        /// Child element names are not checked. A missing Variable (null key) or a repeated one
        /// makes Add throw.
        /// </summary>
        private Dictionary<string, WiringRestrictionsEnum> BuildParameterWiringRestrictions(XElement parameterWiringRestrictionsElement)
        {
            var result = new Dictionary<string, WiringRestrictionsEnum>();
            if (parameterWiringRestrictionsElement != null)
            { 
                foreach (var parameterElement in parameterWiringRestrictionsElement.Elements())
                {
                    result.Add(parameterElement.Attribute("Variable")?.Value,
                        (WiringRestrictionsEnum)Enum.Parse(typeof(WiringRestrictionsEnum), parameterElement.Value));
                }
            }
            return result;
        }

        private MacroTypeSelector LoadTypeSelector(XElement selectorElement, IStringFactory stringFactory)
        {
            // Both the Source and Destination attributes are required, and each passes through the
            // string factory.
            return new MacroTypeSelector(
                            stringFactory.GetString(selectorElement.Attribute("Source").Value),
                            stringFactory.GetString(selectorElement.Attribute("Destination").Value));
        }

        private static PlcType DecodeTarget(XElement arg)
        {
            // The element text must be an exact PlcType member name or number.
            return (PlcType)Enum.Parse(typeof(PlcType), arg.Value);
        }

        private TypeClass DecodeOperandType(string operandType)
        {
            // An absent attribute arrives as null and maps to the sentinel instead of reaching
            // Enum.Parse.
            if (operandType == null)
            {
                return NoOperandType;
            }
            return (TypeClass)Enum.Parse(typeof(TypeClass), operandType);
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using CodedType = global::Siemens.Welrator.Safety.Interface.Trees.Coded.CodedType;
using IInterfaceParameter = global::Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceParameter;
using IInterfaceValue = global::Siemens.Welrator.Safety.Interface.Trees.Coded.IInterfaceValue;
using ILabelValue = global::Siemens.Welrator.Safety.Interface.Trees.Coded.ILabelValue;
using InterfaceSection = global::Siemens.Welrator.Safety.Interface.Trees.Coded.InterfaceSection;
using InterfaceType = global::Siemens.Welrator.Safety.Interface.Trees.Coded.InterfaceType;

namespace Siemens.Welrator.Safety.Interface
{
    internal class InterfaceParameterDefinition : InstructionParameterDefinitionBase<IInterfaceParameter>
    {
        /// <summary>
        /// Chooses whether a constructor's criterion requires equality or inequality; any other
        /// value adds no predicate, widening the match.
        /// </summary>
        internal enum CompareType
        {
            Equal = 0,
            Differ = 1,
        }

        // ------------------------------
        #region BySection...

        public InterfaceParameterDefinition(InterfaceType interfaceType, CompareType compareType)
        {
            if (compareType == CompareType.Equal)
            {
                Matches.Add(t => t.InterfaceType == interfaceType);
            }
            else if (compareType == CompareType.Differ)
            {
                Matches.Add(t => t.InterfaceType != interfaceType);
            }
        }

        public InterfaceParameterDefinition(InterfaceSection interfaceSection, CompareType compareType)
        {
            if (compareType == CompareType.Equal)
            {
                Matches.Add(t => t.Section == interfaceSection);
            }
            else if (compareType == CompareType.Differ)
            {
                Matches.Add(t => t.Section != interfaceSection);
            }
        }

        /// <summary>
        /// A null hasValue means "either", leaving only the section test.
        /// </summary>
        public InterfaceParameterDefinition(InterfaceSection interfaceSection, bool? hasValue) : this(interfaceSection, CompareType.Equal)
        {
            if (hasValue.HasValue)
            {
                Matches.Add(t => t.HasValue == hasValue.GetValueOrDefault());
            }
        }

        /// <summary>
        /// The section is always matched by equality; compareType applies only to the index.
        /// </summary>
        public InterfaceParameterDefinition(InterfaceSection interfaceSection, int sectionIndex, CompareType compareType) : this(interfaceSection, CompareType.Equal)
        {
            if (compareType == CompareType.Equal)
            {
                Matches.Add(t => t.SectionIndex == sectionIndex);
            }
            else if (compareType == CompareType.Differ)
            {
                Matches.Add(t => t.SectionIndex != sectionIndex);
            }
        }

        /// <summary>
        /// Requires the value to match as well as the section.
        /// </summary>
        public InterfaceParameterDefinition(InterfaceSection interfaceSection, IInterfaceValue interfaceValue) : this(interfaceValue)
        {
            Matches.Add(t => t.Section == interfaceSection);
        }

        #endregion
        // ------------------------------

        // ------------------------------
        #region BySectionList...

        public InterfaceParameterDefinition(IEnumerable<InterfaceSection> interfaceSectionOrConnected)
        {
            // Copied to a list so the predicate reads a fixed snapshot instead of re-enumerating
            // the caller's sequence per test.
            interfaceSectionOrConnected = interfaceSectionOrConnected.ToList();
            // An empty list makes this definition match nothing.
            Matches.Add(t => interfaceSectionOrConnected.Any(z => t.Section == z));
        }

        #endregion
        // ------------------------------


        public InterfaceParameterDefinition(InterfaceType ignoreInterfaceType, bool? hasValue = null, bool? isVke = null)
            : this(ignoreInterfaceType, CompareType.Differ)
        {
            if (hasValue.HasValue)
            {
                Matches.Add(t => t.HasValue == hasValue.GetValueOrDefault());
            }

            if (isVke.HasValue)
            {
                // Reads Value without testing HasValue, so combine with hasValue: true when Value
                // may be absent.
                Matches.Add(t => t.Value.IsVke == isVke.GetValueOrDefault());
            }
        }

        public InterfaceParameterDefinition(InterfaceSection interfaceSection, bool hasValue, IEnumerable<CodedType> codedTypes) : this(interfaceSection, CompareType.Equal)
        {
            // Snapshot taken for the same reason as the section list above.
            codedTypes = codedTypes.ToList();
            Matches.Add(t => t.HasValue == hasValue);
            Matches.Add(t => codedTypes.Any(z => t.CodedType == z));
        }

        public InterfaceParameterDefinition(ILabelValue labelValue)
        {
            // Label is checked using the plain value, to match with EN/ENO only once.
            Matches.Add(t => t.InterfaceType == InterfaceType.Label && ((ILabelValue)t.Value).Label == labelValue.PlainValue);
        }

        /// <summary>
        /// An empty section array matches nothing because the section list must be hit.
        /// </summary>
        public InterfaceParameterDefinition(InterfaceType interfaceType, bool hasValue, params InterfaceSection[] interfaceSectionOrConnected) : this(interfaceSectionOrConnected)
        {
            Matches.Add(t => t.InterfaceType == interfaceType);
            Matches.Add(t => t.HasValue == hasValue);
        }

        public InterfaceParameterDefinition(IInterfaceValue interfaceValue)
        {
            // HasValue is tested first so parameters without a value are rejected before
            // comparing; the comparison ignores the value's type.
            Matches.Add(t => t.HasValue && ValueEqualityComparer.InterfaceValueWithoutType.Equals(t.Value, interfaceValue));
        }

        public InterfaceParameterDefinition(InterfaceSection interfaceSection, IEnumerable<IInterfaceParameter> wiredInterfaceParameters) : this(interfaceSection, CompareType.Equal)
        {
            // The wired list is not copied; later changes to it alter what this definition
            // matches.
            Matches.Add(t => !wiredInterfaceParameters.Contains(t));
        }

        public InterfaceParameterDefinition(InterfaceType interfaceType, string startsWith) : this(interfaceType, CompareType.Equal)
        {
            // StartsWith with the current culture is used and throws if startsWith is null.
            Matches.Add(t => t.Name.StartsWith(startsWith));
        }
    }

    internal static class InterfaceParameterDefinitions
    {
        // ------------------------------
        #region All
        public static readonly IInstructionParameterDefinition<IInterfaceParameter> Label = new InterfaceParameterDefinition(InterfaceType.Label, InterfaceParameterDefinition.CompareType.Equal);

        public static readonly IInstructionParameterDefinition<IInterfaceParameter> Operand = new InterfaceParameterDefinition(InterfaceSection.Operand, InterfaceParameterDefinition.CompareType.Equal);
        public static readonly IInstructionParameterDefinition<IInterfaceParameter> InOut = new InterfaceParameterDefinition(InterfaceSection.InOut, InterfaceParameterDefinition.CompareType.Equal);
        public static readonly IInstructionParameterDefinition<IInterfaceParameter> Vke = new InterfaceParameterDefinition(InterfaceSection.Vke, InterfaceParameterDefinition.CompareType.Equal);
        public static readonly IInstructionParameterDefinition<IInterfaceParameter> Call = new InterfaceParameterDefinition(InterfaceSection.Call, InterfaceParameterDefinition.CompareType.Equal);
        public static readonly IInstructionParameterDefinition<IInterfaceParameter> Output = new InterfaceParameterDefinition(InterfaceSection.Output, InterfaceParameterDefinition.CompareType.Equal);
        public static readonly IInstructionParameterDefinition<IInterfaceParameter> Input = new InterfaceParameterDefinition(InterfaceSection.Input, InterfaceParameterDefinition.CompareType.Equal);
        public static readonly IInstructionParameterDefinition<IInterfaceParameter> Tracer = new InterfaceParameterDefinition(InterfaceSection.Tracer, InterfaceParameterDefinition.CompareType.Equal);

        public static readonly IInstructionParameterDefinition<IInterfaceParameter> InputOrInOut = new InterfaceParameterDefinition(new List<InterfaceSection> { InterfaceSection.Input, InterfaceSection.InOut });
        public static readonly IInstructionParameterDefinition<IInterfaceParameter> OutputOrVke = new InterfaceParameterDefinition(new List<InterfaceSection> { InterfaceSection.Output, InterfaceSection.Vke });

        public static readonly IInstructionParameterDefinition<IInterfaceParameter> Input1 = new InterfaceParameterDefinition(InterfaceSection.Input, 1, InterfaceParameterDefinition.CompareType.Equal);
        public static readonly IInstructionParameterDefinition<IInterfaceParameter> Input2 = new InterfaceParameterDefinition(InterfaceSection.Input, 2, InterfaceParameterDefinition.CompareType.Equal);
        public static readonly IInstructionParameterDefinition<IInterfaceParameter> Output1 = new InterfaceParameterDefinition(InterfaceSection.Output, 1, InterfaceParameterDefinition.CompareType.Equal);

        /// <summary>
        /// Everything except call templates that has a value and is not a VKE.
        /// </summary>
        public static readonly IInstructionParameterDefinition<IInterfaceParameter> NoCallTemplateNoVke = new InterfaceParameterDefinition(InterfaceType.CallTemplate, hasValue: true, isVke: false);

        /// <summary>
        /// Passes every section so that only type Coded and the missing value actually restrict.
        /// </summary>
        public static readonly IInstructionParameterDefinition<IInterfaceParameter> CodedNoValue = new InterfaceParameterDefinition(InterfaceType.Coded, hasValue: false, interfaceSectionOrConnected: System.Enum.GetValues(typeof(InterfaceSection)).Cast<InterfaceSection>().ToArray());
        public static readonly IInstructionParameterDefinition<IInterfaceParameter> CodedEn = new InterfaceParameterDefinition(InterfaceType.Coded, "nEN");

        #endregion
        // ------------------------------

        public static IInstructionParameterDefinition<IInterfaceParameter> BySectionCodedType(InterfaceSection interfaceSection, bool hasValue, params CodedType[] codedTypes)
        {
            return new InterfaceParameterDefinition(
                interfaceSection,
                hasValue: hasValue,
                codedTypes: codedTypes.ToList());
        }

        /// <summary>
        /// Same section, any index except the one given.
        /// </summary>
        public static IInstructionParameterDefinition<IInterfaceParameter> BySectionExcludingIndex(InterfaceSection interfaceSection, int excludeSectionIndex)
        {
            return new InterfaceParameterDefinition(interfaceSection, excludeSectionIndex, InterfaceParameterDefinition.CompareType.Differ);
        }


        public static IInstructionParameterDefinition<IInterfaceParameter> ByLabel(ILabelValue labelValue)
        {
            return new InterfaceParameterDefinition(labelValue);
        }

        public static IInstructionParameterDefinition<IInterfaceParameter> BySection(InterfaceSection interfaceSection)
        {
            return new InterfaceParameterDefinition(interfaceSection, InterfaceParameterDefinition.CompareType.Equal);
        }

        public static IInstructionParameterDefinition<IInterfaceParameter> BySectionNoWiredInterface(InterfaceSection interfaceSection, IEnumerable<IInterfaceParameter> interfaceParameters)
        {
            return new InterfaceParameterDefinition(interfaceSection, interfaceParameters);
        }

        public static IInstructionParameterDefinition<IInterfaceParameter> BySectionValue(InterfaceSection interfaceSection, bool hasValue)
        {
            return new InterfaceParameterDefinition(interfaceSection, hasValue);
        }

        public static IInstructionParameterDefinition<IInterfaceParameter> BySection(InterfaceSection interfaceSection, int sectionIndex)
        {
            return new InterfaceParameterDefinition(interfaceSection, sectionIndex, InterfaceParameterDefinition.CompareType.Equal);
        }

        public static IInstructionParameterDefinition<IInterfaceParameter> ByInterfaceValue(IInterfaceValue interfaceValue)
        {
            return new InterfaceParameterDefinition(interfaceValue);
        }

        public static IInstructionParameterDefinition<IInterfaceParameter> BySectionInterfaceValue(InterfaceSection interfaceSection, IInterfaceValue interfaceValue)
        {
            return new InterfaceParameterDefinition(interfaceSection, interfaceValue);
        }
    }
}

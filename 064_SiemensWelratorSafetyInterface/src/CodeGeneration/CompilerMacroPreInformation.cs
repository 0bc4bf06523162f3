/*
 * Holds the target-independent part of a compiler macro description: gate and F-gate kind, lookup
 * and selector ids, source and destination type classes, and the ENO flag. All of these are
 * immutable after construction. Values come either from the protected constructor or from an XML
 * element whose attributes and children are parsed by enum name. Optional pieces fall back to
 * defaults, while a missing LookupId child raises an exception.
 */
namespace Siemens.Welrator.Safety.Interface.CodeGeneration
{
    using System;
    using System.Xml.Linq;

    using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    /// <summary>
    /// Codegeneration macro information - broken into two classes to make compiler logic independent of CPU type.
    /// <br>
    /// <see cref="CompilerMacroPreInformation"/> can be used without target (SourceConversionAutomaton) <see cref="CompilerMacroInformation"/> is
    /// for use in actual compilation process, when the target has been established.
    /// </br>
    /// </summary>
    internal class CompilerMacroPreInformation
    {
        /// <summary>
        /// Callable only from derived classes, and it stores the values as given without checking
        /// them.
        /// </summary>
        protected CompilerMacroPreInformation(GateType gateType, FGateType fGateType,
            MacroLookupIds lookupId, MacroSelectorIds selectorId,
            TypeClass sourceType, TypeClass destinationType, Boolean enoIsEnabled)
        {
            GateType = gateType;
            FGateType = fGateType;
            LookupId = lookupId;
            SelectorId = selectorId;
            SourceType = sourceType;
            DestinationType = destinationType;
            EnoIsEnabled = enoIsEnabled;
        }

        /// <summary>
        /// GateType and FGateType come from attributes, while LookupId, SelectorId and TypeSelector
        /// come from child elements in baseNamespace. EnoIsEnabled is never read here and stays
        /// false.
        /// </summary>
        public CompilerMacroPreInformation(XElement element, XNamespace baseNamespace, String elementName)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            // A wrongly named element is rejected instead of being parsed with defaults.
            if (element.Name != baseNamespace + elementName)
            {
                throw new ArgumentOutOfRangeException("element");
            }
            this.GateType = ParseEnum(element.Attribute("GateType")?.Value, GateType.Undef);
            this.FGateType = ParseEnum(element.Attribute("FGateType")?.Value, FGateType.Undef);
            // LookupId is mandatory. With no null-conditional on the Element call, a missing child
            // throws before parsing instead of yielding MacroLookupIds.A.
            this.LookupId = ParseEnum(element.Element(baseNamespace + "LookupId").Value, MacroLookupIds.A, false);
            this.SelectorId = ParseEnum(element.Element(baseNamespace + "SelectorId")?.Value,
                MacroSelectorIds.Undefined);
            // Both types stay (TypeClass)255 when TypeSelector or either of its attributes is
            // absent. For example, a TypeSelector with only a Source attribute sets SourceType and
            // leaves DestinationType at 255.
            SourceType = (TypeClass)255;
            DestinationType = (TypeClass)255;
            XElement typeSelectorElement = element.Element(baseNamespace + "TypeSelector");
            if (typeSelectorElement != null)
            {
                SourceType = ParseEnum(typeSelectorElement.Attribute("Source")?.Value, (TypeClass)255);
                DestinationType = ParseEnum(typeSelectorElement.Attribute("Destination")?.Value, (TypeClass)255);
            }
        }

        /// <summary>
        /// Returns defaultValue for a null string, unless acceptNull is false, in which case null
        /// throws ArgumentNullException.
        /// </summary>
        T ParseEnum<T>(String value, T defaultValue, Boolean acceptNull = true)
        {
            if (value == null)
            {
                if (!acceptNull)
                {
                    throw new ArgumentNullException("value");
                }
                return defaultValue;
            }
            // Enum.Parse matches names case-sensitively and throws ArgumentException for an
            // unknown name, so one bad value fails the whole constructor.
            return (T)Enum.Parse(typeof(T), value);
        }

        #region properties

        public GateType GateType { get; }
        public FGateType FGateType { get; }
        public MacroLookupIds LookupId { get; }
        public MacroSelectorIds SelectorId { get; }
        public TypeClass SourceType { get; }
        public TypeClass DestinationType { get; }
        public Boolean EnoIsEnabled { get; }

        #endregion // properties

        public override string ToString()
        {
            // The subclass appends its target details to this text.
            return String.Format(
                "{0}.{1} ({2}.{3}/{4}.{5}) {6}.{7} from {8} to {9} Overflow: {10}",
                typeof(MacroLookupIds).Name, LookupId,
                typeof(GateType).Name, GateType,
                typeof(FGateType).Name, FGateType,
                typeof(MacroSelectorIds).Name, SelectorId,
                SourceType, DestinationType, EnoIsEnabled);
        }
    }
}

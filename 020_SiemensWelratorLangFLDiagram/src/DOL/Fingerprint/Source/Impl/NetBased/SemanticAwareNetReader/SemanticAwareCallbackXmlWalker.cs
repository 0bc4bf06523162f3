/*
 * Turns network elements into a flat stream of element and attribute callbacks on an
 * IXmlWalkerCallback, laid out like the network's XML (FlgNet, Part, Wire, PCon and so on).
 * OnNetElement and OnPin are the entry points, and both lead into OnWithXml, which picks the Walk
 * overload for the element's kind. Each Walk emits one element, then its attributes, then any
 * child elements. Attributes are collected as deferred actions in a dictionary and replayed in key
 * order, so their order never depends on insertion order. OnNetElement should run before the OnPin
 * calls that follow it, because it sets the pin-name normalizer those calls use.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.NetBased.SemanticAwareNetReader
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.Common.SemanticAwareNetReader;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.NetBased.ElementProvider;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SwitchBox.Common;
    using static Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlStrings.XmlStringsV14.Values;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Internal;

    internal class SemanticAwareCallbackXmlWalker : ISemanticAwareNetElementCallback, ISemanticAwarePinCallback
    {
        /// <summary>
        /// Receives every element and attribute produced; it is set once in the constructor and is
        /// never null.
        /// </summary>
        private readonly IXmlWalkerCallback m_XmlWalkerCallback;
        /// <summary>
        /// Normalizer given to PinName attributes. It is replaced on each OnNetElement that sees an
        /// IWithElement and left unchanged otherwise, so it is null until the first such call.
        /// </summary>
        private Func<string, string> m_CurrentPinNameNormalizer;
        
        /// <summary>
        /// Builds the pin-name normalizer for generic parts by chaining two normalizers: exact
        /// spellings are mapped first, then numbered pin names go through the regex step.
        /// </summary>
        private static Func<string, string> CreatePinNameNormalizer()
        {
            // The arrays are kept in matching order, with each input spelling at the same index as
            // its etalon form (IN with in, Timer with timer). An entry added to one array needs
            // its partner at the same position in the other.
            string[] etalonValues = { "in", "out", "ignore", "label", "block", "pre", "timer", "counter", "case0", };
            string[] inputValues = { "IN", "OUT", "IGNORE", "LABEL", "BLOCK", "PRE", "Timer", "Counter", "CASE0", };
            var etalonNormalizer = EtalonValueNormalizer<string>.CreateExactMatchingNormalizer(etalonValues, inputValues);

            // Matches a leading in, out, dest or case, in any letter case, only when everything
            // after it is digits. IN12 and Case3 match, while IN alone, INx and Input1 do not, so
            // bare names are left to the exact-match step.
            var regex = new Regex(@"^(in|out|dest|case)(?=\d+$)", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
            var numberedPinsNormalizer = new RegexBasedValueNormalizer(regex, s => s.ToLowerInvariant());

            // The exact-match step runs first, and its output then goes through the numbered-pin
            // step.
            return s => numberedPinsNormalizer.Normalize(etalonNormalizer.Normalize(s));

        }

        /// <summary>
        /// Built once and shared by all instances; OnNetElement selects it per element.
        /// </summary>
        private static readonly Func<string, string> s_PartPinNameNormalizer = CreatePinNameNormalizer();


        public SemanticAwareCallbackXmlWalker(IXmlWalkerCallback xmlWalkerCallback)
        {
            // Rejects a null callback up front, so no later call needs to check it.
            if (xmlWalkerCallback == null)
            {
                throw new ArgumentNullException("xmlWalkerCallback");
            }

            this.m_XmlWalkerCallback = xmlWalkerCallback;
        }

        /// <summary>
        /// Handles one network element: it chooses the pin-name normalizer, walks the element and
        /// returns this instance as the pin callback. An element that is not an IWithElement emits
        /// nothing and keeps the previous normalizer.
        /// </summary>
        public ISemanticAwarePinCallback OnNetElement(INetElement netElement)
        {
            if (netElement is IWithElement withElement)
            {
                // This is the same test Walk(IFLDPart) uses for its generic Part branch. Only a
                // part that is neither an instruction nor a call gets its pin names normalized;
                // instruction parts, call parts and elements without a part pass names through
                // unchanged.
                if (withElement.Part != null && withElement.Part.AsInstructionPart == null && withElement.Part.AsCallPart == null)
                {
                    this.m_CurrentPinNameNormalizer = s_PartPinNameNormalizer;
                }
                else
                {
                    this.m_CurrentPinNameNormalizer = DoNothing;
                }

                this.OnWithXml(withElement);
            }

            return this;
        }

        private static string DoNothing(string value)
        {
            return value;
        }

        /// <summary>
        /// Dispatches on the element's kind. The branches are exclusive and tested in this order,
        /// so a pin is never handled as a wire even if it also implements IWire.
        /// </summary>
        private void OnWithXml(IWithElement element)
        {
            if (element is IPin pin)
            {
                // A pin that has a wire is written as one element built from its Id and Name, and
                // its connection and label are not walked.
                if (element.Wire != null)
                {
                    this.m_XmlWalkerCallback.OnElement(new XmlWalkerElement(pin.Id, pin.Name));
                    return;
                }
                // Otherwise the connection is written before the label; both Walk overloads skip
                // null.
                this.Walk(element.Con, pin);
                this.Walk(element.Label);

                return;
            }

            if (element is IWire)
            {
                this.Walk(element.Wire);
                return;
            }

            // Any other element writes its label, net, part and reference in that order, and each
            // absent one produces nothing.
            this.Walk(element.Label);
            this.Walk(element.Net);
            this.Walk(element.Part);
            this.Walk(element.Reference);
        }

        private void Walk(IFLDLabel label)
        {
            // A label is written as an ORef node only when it also implements IFLDReference;
            // otherwise the cast gives null and nothing is emitted.
            this.Walk(label as IFLDReference);
        }

        /// <summary>
        /// Writes a FlgNet element. Lang and Version are always present, with Version given an
        /// empty value, while Routed, UId and RefId appear only when set.
        /// </summary>
        private void Walk(IFLDNet net)
        {
            if (net == null)
            {
                return;
            }

            this.m_XmlWalkerCallback.OnElement(new XmlWalkerElement("FlgNet", string.Empty));
            IDictionary<string, Action> attributes = new Dictionary<string, Action>
                                                             {
                                                                 { "Lang", () => this.m_XmlWalkerCallback.OnAttribute(new XmlWalkerAttribute("Lang", net.Language.ToString(), null)) },
                                                                 { "Version", () => this.m_XmlWalkerCallback.OnAttribute(new XmlWalkerAttribute("Version", string.Empty, null)) }
                                                             };

            // Routed is added only when true, so its value is always true; a net that is not
            // routed has no Routed attribute at all.
            if (net.Routed)
            {
                attributes.Add("Routed", () => this.m_XmlWalkerCallback.OnAttribute(
                                   new XmlWalkerAttribute("Routed", net.Routed.ToString().ToLowerInvariant(), null)));
            }

            // A zero UId or RefId is omitted.
            if (net.UId != 0)
            {
                attributes.Add("UId", () => this.m_XmlWalkerCallback.OnAttribute(new XmlWalkerAttribute("UId", net.UId.ToString(), null)));
            }

            if (net.RefId != 0)
            {
                attributes.Add("RefId", () => this.m_XmlWalkerCallback.OnAttribute(new XmlWalkerAttribute("RefId", net.RefId.ToString(), null)));
            }

            // The replay order is Lang, RefId, Routed, UId, Version, whichever of them are
            // present.
            VisitAttributesSorted(attributes);
        }

        private void Walk(IFLDWire wire)
        {
            if (wire == null)
            {
                return;
            }

            // A wire element carries only its UId.
            this.m_XmlWalkerCallback.OnElement(new XmlWalkerElement("Wire", string.Empty));
            var attributes = new Dictionary<string, Action>
                                 {
                                     {
                                         "UId",
                                         () => this.m_XmlWalkerCallback.OnAttribute(new XmlWalkerAttribute("UId", wire.UId.ToString(), null))
                                     }
                                 };
            VisitAttributesSorted(attributes);
        }

        /// <summary>
        /// Writes a reference node, named ORef unless the caller passes Instance or CodeBlock. UId
        /// is always written, and RefId only when Ident is set.
        /// </summary>
        private void Walk(IFLDReference reference, string nodeName = "ORef")
        {
            if (reference == null)
            {
                return;
            }

            this.m_XmlWalkerCallback.OnElement(new XmlWalkerElement(nodeName, string.Empty));
            IDictionary<string, Action> attributes = new Dictionary<string, Action>
                                                             {
                                                                 { "UId", () => this.m_XmlWalkerCallback.OnAttribute(new XmlWalkerAttribute("UId", reference.UId.ToString(), null)) }
                                                             };

            if (reference.Ident != null)
            {
                attributes.Add("RefId", () => this.m_XmlWalkerCallback.OnAttribute(new XmlWalkerAttribute("RefId", reference.Ident.RefId.ToString(), null)));
            }

            VisitAttributesSorted(attributes);

            // When there is no Ident, a non-empty DisplayName adds an AbsoluteReference child that
            // carries the name both as its value and as a DisplayName attribute.
            if (reference.Ident == null && !string.IsNullOrEmpty(reference.DisplayName))
            {
                this.m_XmlWalkerCallback.OnElement(new XmlWalkerElement("AbsoluteReference", reference.DisplayName));

                // Uses a fresh dictionary so the parent's UId and RefId are not replayed again
                // under the child.
                attributes = new Dictionary<string, Action>();
                attributes.Add("DisplayName", () => this.m_XmlWalkerCallback.OnAttribute(new XmlWalkerAttribute("DisplayName", reference.DisplayName, null)));
                VisitAttributesSorted(attributes);
            }
        }

        /// <summary>
        /// Writes the pin's connection as OCon for a reference connection or PCon for a part
        /// connection, testing the reference first. A connection that is neither emits nothing,
        /// since the dictionary stays empty.
        /// </summary>
        private void Walk(IFLDWireConnection con, IPin pin)
        {
            if (con == null)
            {
                return;
            }

            IDictionary<string, Action> attributes = new Dictionary<string, Action>();

            if (con.AsReference != null)
            {
                this.m_XmlWalkerCallback.OnElement(new XmlWalkerElement("OCon", string.Empty));
                attributes.Add("UId", () => this.m_XmlWalkerCallback.OnAttribute(new XmlWalkerAttribute("UId", con.AsReference.UId.ToString(), null)));
            }
            else if (con.AsPartConnection != null)
            {
                this.m_XmlWalkerCallback.OnElement(new XmlWalkerElement("PCon", string.Empty));
                // A part connection without a part gets no UId but still gets PinName.
                if (con.AsPartConnection.Part != null)
                {
                    attributes.Add(
                        "UId",
                        () => this.m_XmlWalkerCallback.OnAttribute(
                            new XmlWalkerAttribute("UId", con.AsPartConnection.Part.UId.ToString(), null)));
                }

                // PinName uses the pin's own name with the normalizer chosen in OnNetElement. The
                // same name may therefore be normalized or passed through, depending on the kind
                // of part the current element holds.
                attributes.Add(
                    "PinName",
                    () => this.m_XmlWalkerCallback.OnAttribute(new XmlWalkerAttribute("PinName", pin.Name, this.m_CurrentPinNameNormalizer)));
                // A zero CommentId leaves out DictId.
                if (con.AsPartConnection.CommentId != 0)
                {
                    attributes.Add(
                        "DictId",
                        () => this.m_XmlWalkerCallback.OnAttribute(
                            new XmlWalkerAttribute("DictId", con.AsPartConnection.CommentId.ToString(), null)));
                }
            }

            VisitAttributesSorted(attributes);
        }

        /// <summary>
        /// Writes a part as LRef, CRef or Part, then its attributes, then its child nodes. The
        /// branch is decided once here and reused for all three stages.
        /// </summary>
        private void Walk(IFLDPart part)
        {
            if (part == null)
            {
                return;
            }

            // An instruction part takes precedence over a call part. callPart is null whenever
            // AsInstructionPart is set, so at most one of the two specific branches runs.
            var callPart = part.AsInstructionPart == null ? part.AsCallPart : null;
            var instructionPart = part.AsInstructionPart;
            if (instructionPart != null)
            {
                this.m_XmlWalkerCallback.OnElement(new XmlWalkerElement("LRef", string.Empty));
            }
            else if (callPart != null)
            {
                this.m_XmlWalkerCallback.OnElement(new XmlWalkerElement("CRef", string.Empty));
            }
            else
            {
                this.m_XmlWalkerCallback.OnElement(new XmlWalkerElement("Part", string.Empty));
            }

            IDictionary<string, Action> attributes = new Dictionary<string, Action>();
            if (instructionPart != null)
            {
                attributes.Add(
                    "UId",
                    () => this.m_XmlWalkerCallback.OnAttribute(new XmlWalkerAttribute("UId", instructionPart.UId.ToString(), null)));
                attributes.Add(
                    "RefId",
                    () => this.m_XmlWalkerCallback.OnAttribute(
                        new XmlWalkerAttribute("RefId", instructionPart.RefId.ToString(), null)));

                // DisableENO is written only when true, and DictId only for a positive CommentId.
                if (instructionPart.DisableENO)
                {
                    attributes.Add(
                        "DisableENO",
                        () => this.m_XmlWalkerCallback.OnAttribute(new XmlWalkerAttribute("DisableENO", "true", null)));
                }

                if (instructionPart.CommentId > 0)
                {
                    attributes.Add(
                        "DictId",
                        () => this.m_XmlWalkerCallback.OnAttribute(
                            new XmlWalkerAttribute("DictId", instructionPart.CommentId.ToString(), null)));
                }

                // EN and ENO appear only when explicitly false; null or true leaves them out.
                if (instructionPart.EN.HasValue)
                {
                    if (!instructionPart.EN.Value)
                    {
                        attributes.Add(
                            "EN",
                            () => this.m_XmlWalkerCallback.OnAttribute(new XmlWalkerAttribute("EN", "false", null)));
                    }
                }

                if (instructionPart.ENO.HasValue)
                {
                    if (!instructionPart.ENO.Value)
                    {
                        attributes.Add(
                            "ENO",
                            () => this.m_XmlWalkerCallback.OnAttribute(new XmlWalkerAttribute("ENO", "false", null)));
                    }
                }
            }
            else if (callPart != null)
            {
                attributes.Add(
                    "UId",
                    () => this.m_XmlWalkerCallback.OnAttribute(new XmlWalkerAttribute("UId", callPart.UId.ToString(), null)));
                // The call part's RefId comes from its BlockIF, not from the part itself.
                attributes.Add(
                    "RefId",
                    () => this.m_XmlWalkerCallback.OnAttribute(new XmlWalkerAttribute("RefId", callPart.BlockIF.RefId.ToString(), null)));

                if (callPart.DisableENO)
                {
                    attributes.Add(
                        "DisableENO",
                        () => this.m_XmlWalkerCallback.OnAttribute(new XmlWalkerAttribute("DisableENO", "true", null)));
                }

                if (callPart.CommentId > 0)
                {
                    attributes.Add(
                        "DictId",
                        () => this.m_XmlWalkerCallback.OnAttribute(
                            new XmlWalkerAttribute("DictId", callPart.CommentId.ToString(), null)));
                }
            }
            else
            {
                attributes.Add(
                    "UId",
                    () => this.m_XmlWalkerCallback.OnAttribute(new XmlWalkerAttribute("UId", part.UId.ToString(), null)));

                // Gate passes the gate name through NormalizeGateValue instead of writing it raw.
                attributes.Add(
                    "Gate",
                    () => this.m_XmlWalkerCallback.OnAttribute(
                        new XmlWalkerAttribute("Gate", part.GateName, AttributeValueNormalization.NormalizeGateValue)));

                if (part.DisableENO)
                {
                    attributes.Add(
                        "DisableENO",
                        () => this.m_XmlWalkerCallback.OnAttribute(new XmlWalkerAttribute("DisableENO", "true", null)));
                }

                if (part.CommentId > 0)
                {
                    attributes.Add(
                        "DictId",
                        () => this.m_XmlWalkerCallback.OnAttribute(
                            new XmlWalkerAttribute("DictId", part.CommentId.ToString(), null)));
                }
            }

            // Attributes are replayed before any child node, because each child starts a new
            // element.
            VisitAttributesSorted(attributes);

            // Child order depends on the kind. Instruction parts get Instance then Negated. Call
            // parts get CodeBlock, Instance, the cardinality, type and operation templates, then
            // Negated. Generic parts get AutomaticTyped, the three templates, Equation, then
            // Negated.
            if (instructionPart != null)
            {
                if (instructionPart.DataBlock != null)
                {
                    this.Walk(instructionPart.DataBlock, "Instance");
                }

                this.WriteNodeForNegatedConnection(part);
            }
            else if (callPart != null)
            {
                if (callPart.CodeBlock != null)
                {
                    this.Walk(callPart.CodeBlock, "CodeBlock");
                }

                if (callPart.DataBlock != null)
                {
                    this.Walk(callPart.DataBlock, "Instance");
                }

                this.WriteTemplateCardinality(part);
                this.WriteTemplateType(part);
                this.WriteTemplateOperation(part);
                this.WriteNodeForNegatedConnection(part);
            }
            else
            {
                this.WriteAutomaticTyped(part);
                this.WriteTemplateCardinality(part);
                this.WriteTemplateType(part);
                this.WriteTemplateOperation(part);
                this.WriteEquation(part);
                this.WriteNodeForNegatedConnection(part);
            }
        }

        private static bool IsCallPartParameter(IFLDWireConnection con)
        {
            // Delegates to NetElementProvider; used by WriteNodeForNegatedConnection.
            return NetElementProvider.IsCallPartParameter(con);
        }

        private static bool TryGetPinNameForCallPartParameter(IFLDWireConnection con, out string pinName)
        {
            return NetElementProvider.TryGetPinNameForCallPartParameter(con, out pinName);
        }

        /// <summary>
        /// Writes one Negated node per negated connection, in the order the Connections dictionary
        /// yields its values. The pin name is the connection's XMLKey, swapped for the matching
        /// call-part parameter name when NetElementProvider recognises one.
        /// </summary>
        protected bool WriteNodeForNegatedConnection(IFLDPart part)
        {
            bool result = true;

            foreach (IFLDPartConnection con in part.Connections.Values.Where(a => a.Negated))
            {
                this.m_XmlWalkerCallback.OnElement(new XmlWalkerElement("Negated", string.Empty));
                IDictionary<string, Action> attributes = new Dictionary<string, Action>();

                string pinName = con.AsPartConnection.XMLKey;
                string matchingCalPartPinName;
                // Both checks must pass; if either fails, the XMLKey is kept.
                if (IsCallPartParameter(con.AsPartConnection) && TryGetPinNameForCallPartParameter(con, out matchingCalPartPinName))
                {
                    pinName = matchingCalPartPinName;
                }
                // pinName is declared inside the loop and the closure runs within the same
                // iteration, so each Negated node gets its own name.
                attributes.Add("PinName", () => this.m_XmlWalkerCallback.OnAttribute(new XmlWalkerAttribute("PinName", pinName, m_CurrentPinNameNormalizer)));

                if (con.AsPartConnection.CommentId != 0)
                {
                    attributes.Add(
                        "DictId",
                        () => this.m_XmlWalkerCallback.OnAttribute(
                            new XmlWalkerAttribute("DictId", con.AsPartConnection.CommentId.ToString(), null)));
                }

                VisitAttributesSorted(attributes);
            }

            return result;
        }

        /// <summary>
        /// Writes an AutomaticTyped node for each template type whose auto mode is active.
        /// WriteTemplateType writes only the ones not in auto mode, so one key never yields both
        /// nodes.
        /// </summary>
        protected void WriteAutomaticTyped(IFLDPart part)
        {
            if (part.PartAttributes.HasTypes)
            {
                foreach (var kvp in part.PartAttributes.TypeTemplateDict)
                {
                    var templateVariableName = kvp.Key;
                    if (part.PartAttributes.IsAutoModeIsActivatedForTemplateType(templateVariableName))
                    {
                        this.m_XmlWalkerCallback.OnElement(new XmlWalkerElement("AutomaticTyped", string.Empty));
                        IDictionary<string, Action> attributes = new Dictionary<string, Action>
                                                                {
                                                                    {
                                                                        "Name",
                                                                        () => this.m_XmlWalkerCallback.OnAttribute(
                                                                            new XmlWalkerAttribute("Name", templateVariableName, null))
                                                                    }
                                                                };
                        VisitAttributesSorted(attributes);
                    }

                }
            }
        }

        /// <summary>
        /// Writes an Equation node, with the equation text as its value, only for parts that
        /// support equations.
        /// </summary>
        private bool WriteEquation(IFLDPart part)
        {
            bool result = true;
            if (part.PartAttributes.SupportsEquation)
            {
                this.m_XmlWalkerCallback.OnElement(new XmlWalkerElement("Equation", part.PartAttributes.Equation));

                // Valid is the lowercased bool, so it is either true or false.
                IDictionary<string, Action> attributes = new Dictionary<string, Action>
                                                                {
                                                                    {
                                                                        "Valid",
                                                                        () => this.m_XmlWalkerCallback.OnAttribute(
                                                                            new XmlWalkerAttribute("Valid", part.PartAttributes.EquationValid.ToString().ToLowerInvariant(), null))
                                                                    }
                                                                };

                VisitAttributesSorted(attributes);
            }

            return result;
        }

        /// <summary>
        /// Writes one Cardinality TemplateValue per entry; a missing part, attribute set or
        /// dictionary writes nothing.
        /// </summary>
        protected void WriteTemplateCardinality(IFLDPart part)
        {
            if (part?.PartAttributes?.CardinalityTemplateDict != null)
            {
                foreach (var kvp in part.PartAttributes.CardinalityTemplateDict)
                {
                    this.WriteTemplateValue( TemplateValueTypeDef.Cardinality, kvp.Key, kvp.Value);
                }
            }
        }

        /// <summary>
        /// Writes explicitly typed template variables as Type TemplateValues and skips those in
        /// auto mode.
        /// </summary>
        protected bool WriteTemplateType(IFLDPart part)
        {
            bool result = true;
            if (part?.PartAttributes?.TypeTemplateDict != null)
            {
                foreach (var kvp in part.PartAttributes.TypeTemplateDict)
                {
                    var templateVariableName = kvp.Key;
                    if (!part.PartAttributes.IsAutoModeIsActivatedForTemplateType(templateVariableName))
                    {

                        string templateValue = kvp.Value;

                        // Only the exact, case-sensitive spelling LTOD is replaced by
                        // LTime_Of_Day. Every other type name, including ltod, is written
                        // unchanged.
                        string replacement =
                            templateValue.Equals("LTOD", StringComparison.InvariantCulture) ? "LTime_Of_Day" : templateValue;

                        this.WriteTemplateValue(TemplateValueTypeDef.Type, templateVariableName, replacement);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Writes operation template values. For switch gates, a symbol found in
        /// ValueMapper.SymbolToText is written as its text form. Symbols not in the map, and all
        /// operations on other gates, are written as they are.
        /// </summary>
        protected bool WriteTemplateOperation(IFLDPart part)
        {
            bool result = true;
            if (part?.PartAttributes?.OperationTemplateValues != null)
            {
                foreach (var kvp in part.PartAttributes.OperationTemplateValues)
                {
                    var operation = kvp.Value;
                    if (part.GateFacade.GateType == DOLPrivate.GateInterface.GateTypeInternal.SwitchGate &&
                        ValueMapper.SymbolToText.TryGetValue(operation, out var textValue))
                    {
                        operation = textValue;
                    }

                    this.WriteTemplateValue(TemplateValueTypeDef.Operation, kvp.Key, operation);
                }
            }

            return result;
        }

        /// <summary>
        /// Shared writer for the three template kinds. The value becomes the element value and the
        /// kind's enum name becomes the Type attribute: Cardinality, Type or Operation.
        /// </summary>
        private void WriteTemplateValue(TemplateValueTypeDef type, string name, string value)
        {
            this.m_XmlWalkerCallback.OnElement(new XmlWalkerElement("TemplateValue", value));
            IDictionary<string, Action> attributes = new Dictionary<string, Action>
                                                             {
                                                                 {
                                                                     "Name",
                                                                     () => this.m_XmlWalkerCallback.OnAttribute(
                                                                         new XmlWalkerAttribute("Name", name, null))
                                                                 },
                                                                 {
                                                                     "Type",
                                                                     () => this.m_XmlWalkerCallback.OnAttribute(
                                                                         new XmlWalkerAttribute(
                                                                             "Type",
                                                                             type.ToString(),
                                                                             null))
                                                                 }
                                                             };
            VisitAttributesSorted(attributes);
        }

        /// <summary>
        /// Runs the deferred attribute actions ordered by key with the default string comparer, so
        /// the output order depends only on the attribute names. The values are read only at replay
        /// time, which is still inside the Walk call that built the dictionary.
        /// </summary>
        private static void VisitAttributesSorted(IDictionary<string, Action> attributes)
        {
            foreach (var action in attributes.OrderBy(a => a.Key).Select(a => a.Value))
            {
                action();
            }
        }

        /// <summary>
        /// Writes the pin first, then the wire, each only when it is an IWithElement. Pin names use
        /// the normalizer left by the most recent OnNetElement.
        /// </summary>
        public void OnPin(IPin pin, IWire wire)
        {
            if (pin is IWithElement element)
            {
                this.OnWithXml(element);
            }
            if (wire is IWithElement wireElement)
            {
                this.OnWithXml(wireElement);
            }
        }
    }
}

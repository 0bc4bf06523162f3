/*
 * Builds a text call part from one part of a network. Convert first writes the part's id, call
 * name and comment id. It then writes template attributes from the part's cardinalities,
 * operations and types, its ENO setting and its calc equation, and last the call parameters.
 * GetOperandStrings collects the operand text for each pin and also removes the references,
 * operand connections and emptied wires it used from fldNet, so Convert changes the net it is
 * given. Several branches depend on one feature toggle, which changes attribute names and value
 * formats. Each Add result is joined with &&, so after the first failed Add no later Add call
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Gates;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Implementation;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Exception;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.Convert.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataImpl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger;
using Siemens.Welrator.Lang.SharedServices;
using FeatureToggles = Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.Convert.Impl
{
    /// <summary>
    /// Fills an IPartToTextLadCallPart from input part data. Besides the logger field it holds no
    /// state, so the same instance can convert parts one after another.
    /// </summary>
    internal class PartToCallPartConverter : IPartToCallPartConverter
    {
        /// <summary>
        /// Only FillTextLadCallPartParameterForOutputModel uses this, to report operand pins beyond
        /// the second.
        /// </summary>
        private readonly ITextLadErrorLogger m_TextLadErrorLogger;

        public PartToCallPartConverter(ITextLadErrorLogger textLadErrorLogger)
        {
            m_TextLadErrorLogger = textLadErrorLogger ?? throw new ArgumentNullException(nameof(textLadErrorLogger));
        }

        /// <summary>
        /// Picks which row of a gate's allowed-type table belongs to a template type parameter. The
        /// three source-style names give 0, the three destination-style names give 1, and any other
        /// name also gives 0. Matching is case-sensitive, so "srctype" falls through to the default
        /// 0.
        /// </summary>
        private int GetTypeOpdNumber(string templateTypeName)
        {
            List<string> primaryTypeNames = new List<string> { "src_type", "SrcType", "in1_type" };
            List<string> secondaryTypeNames = new List<string> { "dst_type", "DstType", "in2_type" };

            if (primaryTypeNames.Contains(templateTypeName)) return 0;
            if (secondaryTypeNames.Contains(templateTypeName)) return 1;
            return 0;
        }

        /// <summary>
        /// Reads the Plus or Classic allowed-type table and copies the row for typeOpdNumber into a
        /// new list. A gate missing from the table gives an empty list, and an empty list never has
        /// a count of exactly 1. The gate's row array is expected to have an entry at
        /// typeOpdNumber, otherwise indexing throws.
        /// </summary>
        private List<TypeClass> GetAllowedTypesForGate(GateTypeInternal gate, int typeOpdNumber, bool isPlusTarget)
        {
            List<TypeClass> types = new List<TypeClass>();

            var gateAllowedTypes = isPlusTarget ? Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.SyntaxCheckConstants.GateAllowedTypesPlus : Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.SyntaxCheckConstants.GateAllowedTypesClassic;
            if (gateAllowedTypes.TryGetValue(gate, out TypeClass[][] allowedOperandTypes))
            {
                types.AddRange(allowedOperandTypes[typeOpdNumber]);
            }

            return types;
        }

        /// <summary>
        /// Returns true only if every Add on the output model succeeded. All four arguments are
        /// required, and fldNet is changed as its used references and wires are removed.
        /// </summary>
        public bool Convert(IPartToTextLadCallPart textLadCallPart, IFldNet fldNet, IPartData part, IPartLibPinData partLibPinData)
        {
            if (textLadCallPart == null)
            {
                throw new ArgumentNullException(nameof(textLadCallPart));
            }

            if (part == null)
            {
                throw new ArgumentNullException(nameof(part));
            }

            if (fldNet == null)
            {
                throw new ArgumentNullException(nameof(fldNet));
            }

            if (partLibPinData == null)
            {
                throw new ArgumentNullException(nameof(partLibPinData));
            }

            if (textLadCallPart == null)
            {
                throw new ArgumentNullException(nameof(textLadCallPart));
            }

            bool successfulConvert = true;

            // UId and CommentId must have values: the ! only silences the nullable warning, and
            // .Value throws InvalidOperationException on null.
            successfulConvert = successfulConvert && textLadCallPart.AddUId(part.UId!.Value);
            successfulConvert = successfulConvert && textLadCallPart.AddCallPartName(partLibPinData.Name);
            successfulConvert = successfulConvert && textLadCallPart.AddCommentId(part.CommentId!.Value);

            foreach (ITemplateCardinalityData templateCardinality in part.TemplateCardinalities)
            {
                // The cardinality is written in its ToString form, so a cardinality of 3 becomes
                // the attribute value "3".
                successfulConvert = successfulConvert && textLadCallPart.AddTemplateValue(templateCardinality.Name, templateCardinality.Cardinality.ToString(), TextLadCallPartTemplateNames.ATTRIBUTE);
            }

            // With the toggle off, the operation is wrapped in double quotes, so ADD is written as
            // "ADD" with the quotes. With the toggle on, it is written as is, and null becomes an
            // empty string.
            foreach (ITemplateOperationData templateOperation in GetTemplateOperations(part))
            {
                bool finalEnabledSetting = !FeatureToggles.FeaturePragmaHandlingS7Template.IsFeatureEnabled();
                if (finalEnabledSetting)
                {
                    successfulConvert = successfulConvert && textLadCallPart.AddTemplateValue(templateOperation.Name, string.Concat(@"""", templateOperation.Operation, @""""), TextLadCallPartTemplateNames.ATTRIBUTE);
                }
                else
                {
                    successfulConvert = successfulConvert && textLadCallPart.AddTemplateValue(templateOperation.Name, (templateOperation.Operation ?? ""), TextLadCallPartTemplateNames.ATTRIBUTE);
                }

            }

            // A shared gate library, used below only to look up the part's gate when a type
            // template is decided.
            IFLDGateLib gateLib = GateLib.Instance;

            // Each template type gives at most one attribute. Explicit types are written as their
            // type name, and auto types are written as "Type" with AUTO or an empty value,
            // depending on the pin data.
            foreach (ITemplateTypeData templateType in part.TemplateTypes)
            {
                if (!templateType.IsAuto)
                {
                    bool finalEnabledSetting = !FeatureToggles.FeaturePragmaHandlingS7Template.IsFeatureEnabled();
                    if (finalEnabledSetting)
                    {
                        //  We have a FB with only one type. In the case its the only type, .net code can handle it so we can skip template-parameter for this.
                        //  LDATA FBs with one type have no templates.
                        //  .Net Fbs with one type should be more linkable to LDATA-FBs
                        if (templateType.Type.TypeClass != TypeClass.t_NA) //  Template==ANY all others should be addressed as a template
                        {
                            // With the toggle off, a type that is not t_NA is written as a
                            // "TypeTemplate" value only if Get returns null or the gate's Plus row
                            // for this operand does not hold exactly one type. For example, if the
                            // src_type row lists a single type class, nothing is added. part.Gate
                            // must not be null here.
                            IFLDGate gate = gateLib.Get(part.Gate!);
                            if (gate == null || GetAllowedTypesForGate(gate.Type, GetTypeOpdNumber(templateType.Name), true).Count != 1)
                            {
                                successfulConvert = successfulConvert && textLadCallPart.AddTemplateValue(templateType.Name, templateType.Type.Name, "TypeTemplate");
                            }
                        }
                    }
                    else
                    {
                        // With the toggle on, every explicit type is written as an attribute,
                        // whatever its type class and the gate's table.
                        successfulConvert = successfulConvert && textLadCallPart.AddTemplateValue(templateType.Name, templateType.Type.Name, TextLadCallPartTemplateNames.ATTRIBUTE);
                    }

                }
                else if (partLibPinData.IsAutoModeSupported)
                {
                    // Parts with an auto template type get "AUTO" only when their pin data
                    // supports auto mode. Otherwise the "Type" attribute is still added, with an
                    // empty value.
                    successfulConvert = successfulConvert && textLadCallPart.AddTemplateValue("Type", "AUTO", TextLadCallPartTemplateNames.ATTRIBUTE);
                }
                else
                {
                    successfulConvert = successfulConvert && textLadCallPart.AddTemplateValue("Type", string.Empty, TextLadCallPartTemplateNames.ATTRIBUTE);
                }
            }


            // The ENO attribute is written only for parts whose pin data supports ENO
            // deactivation.
            if (partLibPinData.IsEnoDeactivationSupported)
            {
                bool finalEnabledSetting = !FeatureToggles.FeaturePragmaHandlingS7Template.IsFeatureEnabled();
                if (finalEnabledSetting)
                {
                    // With the toggle off, the flag is inverted under a different name. A null
                    // DisableENO counts as false and is written as "TRUE", while DisableENO = true
                    // is written as "FALSE".
                    bool value = !(part.DisableENO ?? false);
                    successfulConvert = successfulConvert && textLadCallPart.AddTemplateValue("S7_GenerateENO", value.ToString().ToUpperInvariant(), TextLadCallPartTemplateNames.ATTRIBUTE);
                }
                else
                {
                    // With the toggle on, the flag is written directly, and null is written as
                    // "FALSE". ToUpperInvariant turns bool's "True" or "False" into upper case.
                    bool value = part.DisableENO ?? false;
                    successfulConvert = successfulConvert && textLadCallPart.AddTemplateValue("DisableENO", value.ToString().ToUpperInvariant(), TextLadCallPartTemplateNames.ATTRIBUTE);
                }
            }

            // Only a gate named calc, in any letter case, carries an equation. A null or empty
            // equation adds nothing.
            if (string.Equals(part.Gate, "calc", StringComparison.InvariantCultureIgnoreCase))
            {
                if (!string.IsNullOrEmpty(part.Equation?.EquationOfPart))
                {
                    successfulConvert = successfulConvert && textLadCallPart.AddTemplateValue((FeatureToggles.FeaturePragmaHandlingS7Template.IsFeatureEnabled()) ? "S7_Expression" : "Equation", part.Equation?.EquationOfPart, TextLadCallPartTemplateNames.ATTRIBUTE);
                }
            }

            // Because of &&, GetOperandStrings is called only if every earlier Add succeeded, so a
            // failed part leaves fldNet unchanged. Negated pin names go into a case-insensitive
            // set, so later lookups ignore letter case.
            successfulConvert = successfulConvert && FillTextLadCallPartParameterForOutputModel(
                textLadCallPart,
                partLibPinData,
                GetOperandStrings(textLadCallPart, fldNet, part.UId),
                fldNet.Language.GetValueOrDefault(),
                part.NegatedConnections.Select(a => a.Name).ToHashSet(StringComparer.InvariantCultureIgnoreCase));

            return successfulConvert;
        }

        /// <summary>
        /// Returns an empty sequence when the part or its operations are null. For a switch gate it
        /// returns a sorted copy, and for any other gate the operations keep their original order.
        /// </summary>
        private static IEnumerable<ITemplateOperationData> GetTemplateOperations(IPartData part)
        {
            if (part?.TemplateOperations == null)
            {
                return Enumerable.Empty<ITemplateOperationData>();
            }

            // Switch is the only operand supported part which supports multiple operations. It has 2 control+
            // inputs and an undefined number of type inputs.
            if (string.Equals(part.Gate, "switch", StringComparison.InvariantCultureIgnoreCase))
            {
                List<ITemplateOperationData> templateOperations = part.TemplateOperations.ToList();
                List<ITemplateOperationData> originalOrder = part.TemplateOperations.ToList();
                // Splits a name into a letter prefix and a digit suffix. For example, "in12" gives
                // "in" and "12", while "in_1" or "12in" does not match and falls back to the
                // original order.
                Regex regEx = new Regex("^([a-zA-Z]+)(\\d+)$", RegexOptions.Compiled);

                // Operations represent type indexes. (For SWITCH-Part in/out)
                // They must be in order.
                // If the number suffix of the names is consecutive, we use that.
                // Otherwise, it is down to the order in which the nodes appear in the swml xml file,
                // leading to unordered type inputs if the xml should have a property that prevents that.
                templateOperations.Sort((a, b) =>
                {
                    Match aMatches = regEx.Match(a.Name);
                    Match bMatches = regEx.Match(b.Name);

                    if (aMatches.Success && bMatches.Success)
                    {
                        string aPrefix = aMatches.Groups[1].Value;
                        string aSuffix = aMatches.Groups[2].Value;
                        string bPrefix = bMatches.Groups[1].Value;
                        string bSuffix = bMatches.Groups[2].Value;

                        if (string.Equals(aPrefix, bPrefix, StringComparison.InvariantCultureIgnoreCase) && int.TryParse(aSuffix, out int aNum) && int.TryParse(bSuffix, out int bNum))
                        {
                            // Compares by number instead of text. Comparing in10 with in2 gives 10
                            // - 2 = 8, so in2 sorts first, where a string comparison would put
                            // in10 first. A suffix too large for int fails TryParse and falls back
                            // to the original order.
                            return aNum - bNum;
                        }
                    }

                    // Names without a shared prefix and numeric suffix fall back to their original
                    // position in the list, which does not change while sorting.
                    return originalOrder.IndexOf(a) - originalOrder.IndexOf(b);
                });

                return templateOperations;
            }

            return part.TemplateOperations;
        }

        /// <summary>
        /// Maps each pin of this part that is wired straight to a reference onto that reference's
        /// TextLadOperand, keyed by the pin's new parameter name when the mapper has one. Pin-name
        /// keys ignore letter case, and Dictionary.Add throws if two wires feed the same pin name.
        /// </summary>
        private IDictionary<string, string> GetOperandStrings(IPartToTextLadCallPart textLadCallPart, IFldNet fldNet, int? partUId)
        {
            IDictionary<string, string> operandStringsByPinName = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            IList<IWireData> outdatedWires = new List<IWireData>();
            foreach (IWireData wire in fldNet.Wires)
            {
                // A wire takes part only if it holds both a connection to this part (matched by
                // UId) and a non-part operand connection.
                IPartConnectionData? partConnection = wire.Connections.FirstOrDefault((c) => ((c is IPartConnectionData) && (c.UId == partUId))) as IPartConnectionData;
                IConnectionBaseData? operandConnection = wire.Connections.FirstOrDefault((c) => (!(c is IPartConnectionData)));
                if (operandConnection != null
                    && wire.Connections.Count > 2)
                {
                    // This check runs for every wire in the net, not only wires of this part, so
                    // any operand wire with three or more connections stops the whole conversion.
                    throw new TextLadException("There should not be more than 2 connections for wires "
                        + "containing a Operand Connection");
                }

                if (operandConnection != null
                    && partConnection != null)
                {
                    IReferenceData? referenceData = fldNet.References.FirstOrDefault((r) => r.UId == operandConnection.UId);
                    if (referenceData != null)
                    {
                        string? newParameterName = InstructionParametersMapper.Instance.GetInstructionParameters(textLadCallPart.CallPartName)?.GetNewParameterName(partConnection.PinName);
                        if (newParameterName == null)
                        {
                            newParameterName = partConnection.PinName;
                        }
                        operandStringsByPinName.Add(newParameterName, referenceData.TextLadOperand);
                        // The used reference is removed so it is not written again as a separate
                        // operand.
                        fldNet.References.Remove(referenceData);

                        wire.Connections.Remove(operandConnection);
                        // A typical operand wire has two connections, the part and the operand.
                        // After the operand is removed, one is left, which is fewer than 2, so the
                        // wire is dropped.
                        if (wire.Connections.Count < 2)
                        {
                            outdatedWires.Add(wire);
                        }
                    }
                }
            }
            // Wires are removed only after the loop, so fldNet.Wires is not changed while the
            // foreach above is enumerating it.
            foreach (IWireData wire in outdatedWires)
            {
                fldNet.Wires.Remove(wire);
            }

            return operandStringsByPinName;
        }

        /// <summary>
        /// Adds call parameters in this order: line-in, operand pins, named pins, then a negated
        /// line-out. The order of these Add calls is the order in which the output model receives
        /// them.
        /// </summary>
        private bool FillTextLadCallPartParameterForOutputModel(IPartToTextLadCallPart textLadCallPart, IPartLibPinData partLibPinData, IDictionary<string, string> operandStringsByPinName, ProgrammingLanguage netLanguage, HashSet<string> negatedPins)
        {
            bool successfulConvert = true;

            // Line-in is added when an operand is wired to it or it is negated. In the
            // negated-only case the operand string passed is null.
            if (operandStringsByPinName.TryGetValue(partLibPinData.LineInPin, out string operandStringLineIn)
                || negatedPins.Contains(partLibPinData.LineInPin))
            {
                successfulConvert = successfulConvert && textLadCallPart.AddCallParameter(ParameterKind.LineIn, ParameterDirection.Input, operandStringLineIn!, negatedPins.Contains(partLibPinData.LineInPin));
            }

            // The first operand pin becomes Top and the second becomes Bottom. The continue
            // statements skip the error below, so only a third or later pin reaches it.
            IList<IPartLibPinInstance> list = partLibPinData.OperandPins.ToList();
            for (int i = 0; i < list.Count; i++)
            {
                IPartLibPinInstance operandPinInstance = list[i];

                string? operandString = null;

                string operandPinName = InstructionParametersMapper.Instance.GetInstructionParameters(textLadCallPart.CallPartName)?.GetNewParameterName(operandPinInstance.Name) ?? operandPinInstance.Name;
                // An operand pin with no wired operand makes TryGetValue return false. That fails
                // the conversion, and every later Add is skipped.
                successfulConvert = successfulConvert && operandStringsByPinName.TryGetValue(operandPinName, out operandString);

                switch (i)
                {
                    case 0:
                        successfulConvert = successfulConvert && textLadCallPart.AddCallParameter(ParameterKind.Top, operandPinInstance.Direction, operandString, false);
                        continue;
                    case 1:
                        successfulConvert = successfulConvert && textLadCallPart.AddCallParameter(ParameterKind.Bottom, operandPinInstance.Direction, operandString, false);
                        continue;
                }

                // Reached only for index 2 and above. The error is logged with the call part's UId
                // even when the conversion has already failed.
                m_TextLadErrorLogger.FLDErrorFeedback.LogPartError(ErrorKind.UnexpectedValue, new ExtendedErrorInfo { PartUId = textLadCallPart.UId });
                successfulConvert = false;
            }

            // Named pins are renamed through the mapper the same way as in GetOperandStrings, so
            // their names match the dictionary keys and the negation lookups.
            foreach (IPartLibPinInstance pin in partLibPinData.ExpandedNamedPins)
            {
                string? newParameterName = InstructionParametersMapper.Instance.GetInstructionParameters(textLadCallPart.CallPartName)?.GetNewParameterName(pin.Name);
                if (newParameterName == null)
                {
                    newParameterName = pin.Name;
                }

                if (netLanguage.IsAnyLAD() && string.Equals(partLibPinData.Name, "O", StringComparison.InvariantCultureIgnoreCase))
                {
                    // For a part named "O" in any LAD language, every named pin is added with no
                    // operand. This includes pins named like the line-in or line-out pins.
                    successfulConvert = successfulConvert && textLadCallPart.AddNamedCallParameter(newParameterName, pin.Direction, null, negatedPins.Contains(newParameterName));
                }
                else if (!string.Equals(partLibPinData.LineInPin, newParameterName, StringComparison.InvariantCultureIgnoreCase)
                    && !string.Equals(partLibPinData.LineOutPin, newParameterName, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Line-in and line-out are skipped here because they are handled on their own.
                    // Other pins get their wired operand, or null when nothing is wired to them.
                    if (operandStringsByPinName.TryGetValue(newParameterName, out string operand))
                    {
                        successfulConvert = successfulConvert && textLadCallPart.AddNamedCallParameter(newParameterName, pin.Direction, operand, negatedPins.Contains(newParameterName));
                    }
                    else
                    {
                        successfulConvert = successfulConvert && textLadCallPart.AddNamedCallParameter(newParameterName, pin.Direction, null, negatedPins.Contains(newParameterName));
                    }
                }
            }

            if (negatedPins.Contains(partLibPinData.LineOutPin))
            {
                // A negated line-out always becomes a LineOut output with an empty operand. A
                // line-out that is not negated adds nothing here.
                successfulConvert = successfulConvert && textLadCallPart.AddCallParameter(ParameterKind.LineOut, ParameterDirection.Output, string.Empty, true);
            }

            return successfulConvert;
        }
    }
}

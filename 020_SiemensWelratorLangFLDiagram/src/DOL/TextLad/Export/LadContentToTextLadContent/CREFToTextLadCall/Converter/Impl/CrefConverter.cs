/*
 * Turns one ladder network's user-block calls into their TextLad output form. Convert walks the
 * input net in a fixed order: it indexes the net's references by UId, then converts parts, then
 * wires, then emits the references. Converting call parts records their block interface info and
 * the built call parts in per-instance dictionaries, which wire conversion reads afterwards. A
 * wire joining one reference to a pin of a converted call part is dropped, its operand is written
 * into the matching call parameter, and that reference is removed so it is not emitted again.
 * Other parts, wires and connections are built through the factory or cast straight to output
 * interfaces.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.Converter.Impl
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Converter.Interface;
    using Exception;
    using Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.DataInterface;
    using Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface;
    using Export.LadContentToTextLadContent.CREFToTextLadCall.SharedModel.DataImpl;
    using Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataImpl;
    using Export.LadContentToTextLadContent.CREFToTextLadCall.OutputModel.DataInterface;
    using IdentManager.DOLExternal.Ident;
    using IdentManager.DOLInternal.Workflow;
    using TextLadOperandName.Interface;

    /// <summary>
    /// Each instance is bound to one input net, and its dictionaries are filled during Convert and
    /// never cleared, so the per-net state lives for the lifetime of the instance.
    /// </summary>
    internal class CrefConverter : ICrefConverter
    {
        private const string c_EnPin = "en";
        private const string c_EnoPin = "eno";
        private readonly IIdentManager m_IdentManager;
        private readonly IUserBlockCallConverterFactory m_Factory;
        private readonly ITextLadOperandNameProvider m_TextLadOperandNameProvider;
        private readonly INetUserBlockCallData m_NetToConvert;
        /// <summary>
        /// Keyed by reference UId; entries are removed once wired into a call parameter, and
        /// whatever remains becomes the output References.
        /// </summary>
        private readonly IDictionary<int, IReferenceUserBlockData> m_OperandReferences = new Dictionary<int, IReferenceUserBlockData>();
        /// <summary>
        /// Keyed by call part UId; a key's presence marks that part as a converted call, which
        /// changes how its wires and connections are converted.
        /// </summary>
        private readonly IDictionary<int, IBlockInterfaceInfo> m_BlockInterfaceInfos = new Dictionary<int, IBlockInterfaceInfo>();
        /// <summary>
        /// Call parts built by ConvertToTextLadCallPart, keyed by UId, so UpdateParameter can set
        /// operands after all parts exist.
        /// </summary>
        private readonly IDictionary<int, ITextLadCallPartUserBlockCallOutputData> m_TextLadCallParts = new Dictionary<int, ITextLadCallPartUserBlockCallOutputData>();

        public CrefConverter(IUserBlockCallConverterFactory factory, IIdentManager identManager,
            ITextLadOperandNameProvider textLadOperandNameProvider, INetUserBlockCallData netToConvert)
        {
            m_Factory = factory ?? throw new ArgumentNullException(nameof(factory));
            m_IdentManager = identManager ?? throw new ArgumentNullException(nameof(identManager));
            m_TextLadOperandNameProvider =
                textLadOperandNameProvider ?? throw new ArgumentNullException(nameof(textLadOperandNameProvider));
            m_NetToConvert = netToConvert ?? throw new ArgumentNullException(nameof(netToConvert));
        }

        /// <summary>
        /// The order of the assignments below matters: Parts must be converted before Wires,
        /// because wire conversion reads the dictionaries filled by part conversion and consumes
        /// references, and References must come last so that consumed references are left out.
        /// </summary>
        INetUserBlockCallOutputData ICrefConverter.Convert()
        {
            var outData = m_Factory.CreateNetUserBlockCallOutputData();
            if (outData == null)
            {
                throw new TextLadException("output net cannot be null");
            }
            // A duplicate reference UId overwrites the earlier entry, so only the last one is
            // kept.
            foreach (var reference in m_NetToConvert.References)
            {
                m_OperandReferences[reference.UId] = reference;
            }

            outData.NetworkLabel = ConvertNetworkLabel();
            outData.ProgrammingLanguage = m_NetToConvert.ProgrammingLanguage;
            outData.Parts = ConvertParts();
            outData.Wires = ConvertWires();
            outData.References = ConvertReferences();

            return outData;
        }

        private IList<IPartUserBlockCallBaseOutputData> ConvertParts()
        {
            // ToList forces every part to be converted now, before ConvertWires runs, so the
            // call-part dictionaries are complete.
            return m_NetToConvert.Parts.Select(p => ConvertPart(p)).ToList();
        }

        private IList<IWireUserBlockCallOutputData> ConvertWires()
        {
            // The Where predicate has a side effect: a wire for which TryUpdateWireToOperand
            // returns true has already moved its operand into a call parameter and is left out of
            // the output.
            return m_NetToConvert.Wires
                .Where(w => !TryUpdateWireToOperand(w)).Select(w => ConvertWire(w)).ToList();
        }

        private IList<IReferenceUserBlockCallOutputData> ConvertReferences()
        {
            // Each remaining input reference object is cast, not copied, so it must also implement
            // the output interface or an InvalidCastException is thrown.
            return m_OperandReferences.Values.Select(a => (IReferenceUserBlockCallOutputData)a).ToList();
        }

        private IReferenceUserBlockCallOutputData ConvertNetworkLabel()
        {
            // The label object is passed through by cast; a null label stays null.
            return (IReferenceUserBlockCallOutputData)m_NetToConvert.NetworkLabel;
        }

        private IWireUserBlockCallOutputData ConvertWire(IWireUserBlockCallData wire)
        {
            var outDataWire = m_Factory.CreateWireOutputData();

            if (outDataWire == null)
            {
                throw new TextLadException("Output wire cannot be null");
            }

            outDataWire.IsPowerLine = wire.IsPowerLine;
            outDataWire.Uid = wire.Uid;
            outDataWire.Connections = ConvertConnections(wire);


            return outDataWire;
        }

        private IPartUserBlockCallBaseOutputData ConvertPart(IPartUserBlockCallBaseData part)
        {
            // Dispatch is by the first matching interface, so an object implementing several of
            // these interfaces is treated as the earliest case.
            switch (part)
            {
                case ICallPartUserBlockCallData callPart:
                    return ConvertToTextLadCallPart(callPart);
                case IInstructionPartUserBlockCallData instructionPart:
                    return AddInstructionCallPart(instructionPart);
                case ITextLadCallPartUserBlockCallData textLadCall:
                    return AddTextLadCallPart(textLadCall);
                default:
                    throw new TextLadException(
                        $"part is neither Cref, Lref or TextLadCall");
            }
        }

        private static ITextLadCallPartUserBlockCallOutputData AddTextLadCallPart(
            ITextLadCallPartUserBlockCallData sourcePart)
        {
            // No new object is made: the input part itself must implement the output interface, or
            // the cast throws InvalidCastException.
            return (ITextLadCallPartUserBlockCallOutputData)sourcePart;
        }

        private static IInstructionCallPartUserBlockCallOutputData AddInstructionCallPart(
            IInstructionPartUserBlockCallData sourcePart)
        {
            // Same pass-through cast as for TextLad call parts.
            return (IInstructionCallPartUserBlockCallOutputData)sourcePart;
        }

        private ITextLadCallPartUserBlockCallOutputData ConvertToTextLadCallPart(
            ICallPartUserBlockCallData callPart)
        {
            // Fails if the ident is missing or is not an IBlockInterfaceInfo.
            var blockInterfaceInfo = (m_IdentManager.Get(callPart.BlockInterfaceInfoIdentRefId) as IBlockInterfaceInfo
                                         ?? throw new TextLadException(
                                             $"blockInterfaceInfo ident with RefId '{callPart.BlockInterfaceInfoIdentRefId}' cannot be found in IdentManager"));
            // Recording the info here is what marks this UId as a converted call for the wire and
            // connection steps.
            m_BlockInterfaceInfos[callPart.UId] = blockInterfaceInfo;
            // The factory result must be this concrete type; any other implementation yields null
            // and the conversion throws.
            var textLadOutputData = m_Factory.CreateTextLadCallOutputData() as TextLadCallPartOutputData;
            if (textLadOutputData == null)
            {
                throw new TextLadException("textLadOutputData cannot be null");
            }

            textLadOutputData.UId = callPart.UId;
            textLadOutputData.CommentId = callPart.CommentId;
            textLadOutputData.CallPartName = AddConvertedCallPartName(callPart);
            textLadOutputData.TemplateValues = AddConvertedCallPartTemplates(callPart);

            // Negated pin names, compared case-insensitively, serve both the ordinary parameters
            // and the en/eno checks.
            var negatedPins = callPart.Negations.Select(a => a.PinName)
                .ToHashSet(StringComparer.InvariantCultureIgnoreCase);

            // Parameters are added section by section in this order; for example, IN1 (Input),
            // OUT1 (Output) and IO1 (Input_Output) come out as IN1, IO1, OUT1.
            foreach (var section in new[]
            {
                Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Input,
                Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Input_Output,
                Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Output1,
                Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Output
            })
            {
                foreach (var bpi in blockInterfaceInfo.BlockParameterInfos.Where(a => a.Section == section)
                    .ToList())
                {
                    // The last argument marks the parameter as negated when its pin name is in the
                    // negation set.
                    var outParameter = m_Factory.CreateCallParameter(
                        bpi.Name, GetDirection(bpi.Section),
                        string.Empty, negatedPins.Contains(bpi.Name));
                    textLadOutputData.Parameters.Add(outParameter);
                }
            }

            // Catches block parameters whose section is none of the four above, and relies on the
            // factory handing out an empty Parameters list; for example, three infos with one in
            // another section give two parameters and this throws.
            if (blockInterfaceInfo.BlockParameterInfos.Count != textLadOutputData.Parameters.Count)
            {
                throw new TextLadException("Not all parameters of the BlockInterface have been converted to the TextLadCallPart.");
            }

            var enWire = GetEnWireForPart(callPart.UId);
            // Because && binds tighter than ||, the LineIn parameter is added when the en wire is
            // a non-power-line wire carrying a reference, or whenever en is negated.
            if (enWire != null &&
                !enWire.IsPowerLine && enWire.Connections.Any(a => a is ReferenceConnectionData) ||
                negatedPins.Contains(c_EnPin))
            {
                var enliParameter = m_Factory.CreateCallParameter(
                    ParameterKind.LineIn,
                    GetDirection(Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Input),
                    string.Empty, negatedPins.Contains(c_EnPin));
                // Inserted at index 0 so LineIn precedes all block parameters.
                textLadOutputData.Parameters.Insert(0, enliParameter);
            }

            if (negatedPins.Contains(c_EnoPin))
            {
                var enloParameter = m_Factory.CreateCallParameter(
                    ParameterKind.LineOut,
                    GetDirection(Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Output), string.Empty, true);
                // Appended after all block parameters, and always negated because it is only added
                // when eno is negated.
                textLadOutputData.Parameters.Add(enloParameter);
            }

            // Stored so UpdateParameter can later attach operands from wires.
            m_TextLadCallParts[callPart.UId] = textLadOutputData;
            return textLadOutputData;
        }
        private IWireUserBlockCallData GetEnWireForPart(int partUId)
        {
            // Only the first wire touching this part's en pin is considered; null when the pin is
            // unwired.
            return m_NetToConvert.Wires.FirstOrDefault(a => a.Connections.Any(c => IsEnConnectionOfPart(partUId, c)));
        }

        private static bool IsEnConnectionOfPart(int partUId, IConnectionBaseData c)
        {
            // The pin name match ignores case, so "EN" also counts.
            return c is IPartConnectionData
                   && ((IPartConnectionData)c).UId == partUId
                   && string.Equals(((IPartConnectionData)c).PinName, c_EnPin, StringComparison.InvariantCultureIgnoreCase);
        }

        private IList<ITemplateValueData> AddConvertedCallPartTemplates(
            IPartUserBlockCallData sourceCallPart)
        {
            IList<ITemplateValueData> outTemplates = new List<ITemplateValueData>();

            // Null template lists count as empty; output order is template types, then operations,
            // then cardinalities.
            foreach (var template in sourceCallPart.TemplateTypes ?? Enumerable.Empty<ITemplateTypeData>())
            {
                if (template.IsAuto == false)
                {
                    var outTemplateValue = m_Factory.CreateTemplateValue(
                        template.VariableName, template.SplSwType.Name, Siemens.Welrator.Lang.SharedServices.FeatureToggles.FeaturePragmaHandlingS7Template.IsFeatureEnabled()?"TypeTemplate":"");
                    outTemplates.Add(outTemplateValue);
                }
                else
                {
                    // Any auto template aborts the whole net conversion.
                    throw new TextLadException("Auto handling not available for Cref");
                }
            }

            foreach (var templateOperation in sourceCallPart.TemplateOperations ??
                                              Enumerable.Empty<ITemplateOperationData>())
            {
                // The operation is wrapped in double quotes, so ADD becomes the five-character
                // text "ADD" with quotes.
                var outTemplateValue = m_Factory.CreateTemplateValue(
                    templateOperation.VariableName, "\"" + templateOperation.Operation + "\"", "");
                outTemplates.Add(outTemplateValue);
            }


            foreach (var templateCardinality in sourceCallPart.TemplateCardinalities ??
                                                Enumerable.Empty<ITemplateCardinalityData>())
            {
                // The cardinality is written with ToString, so 3 becomes "3".
                var outTemplateValue = m_Factory.CreateTemplateValue(
                    templateCardinality.VariableName, templateCardinality.Cardinality.ToString(), "");
                outTemplates.Add(outTemplateValue);
            }


            return outTemplates;
        }

        private string AddConvertedCallPartName(
            ICallPartUserBlockCallData sourceCallPart)
        {
            var instanceReference = sourceCallPart.InstanceReference;
            // The block interface info is looked up again here; with no instance reference the
            // provider gets false, RefId 0 and a null display name.
            return m_TextLadOperandNameProvider.GetTextLadNameForCREF(
                (IBlockInterfaceInfo)m_IdentManager.Get(sourceCallPart.BlockInterfaceInfoIdentRefId), instanceReference != null,
                m_IdentManager.Get(instanceReference?.RefId ?? 0), instanceReference?.DisplayName);
        }

        private IList<IConnectionBaseOutputData> ConvertConnections(IWireUserBlockCallData sourceWire)
        {
            IList<IConnectionBaseOutputData> outConnections = new List<IConnectionBaseOutputData>();

            foreach (var sourceConnection in sourceWire.Connections)
            {
                // Convert TextLad call part connection
                if (sourceConnection is ITextLadCallPartConnectionData textLad)
                {
                    // Name-kind connections keep their name, while other kinds are identified by
                    // kind, direction and UId only.
                    if (textLad.Kind == ParameterKind.Name)
                    {
                        var outTextLadParameter = m_Factory.CreateNameConnectionOutputData(
                            textLad.Name, textLad.Direction, textLad.UId);

                        outConnections.Add(outTextLadParameter);
                    }
                    else
                    {
                        var outTextLadParameter = m_Factory.CreateConnectionOutputData(
                            textLad.Kind, textLad.Direction, textLad.UId);

                        outConnections.Add(outTextLadParameter);
                    }
                }
                // convert part connection
                else if (sourceConnection is IPartConnectionData partConnection)
                {
                    if (partConnection.IsCallPartParameterConnectionData)
                    {
                        // Parameter connections are only supported on parts that were not
                        // converted as calls.
                        if (m_BlockInterfaceInfos.ContainsKey(partConnection.UId))
                        {
                            throw new TextLadException("CallPartParameterConnectionData not handled for User Call");
                        }
                        var outConnectionCallPartParameter = m_Factory.CreateCallPartParameterConnectionOutputData(
                            partConnection.PinName, partConnection.UId, partConnection.CommentId);

                        outConnections.Add(outConnectionCallPartParameter);
                    }
                    else if (m_BlockInterfaceInfos.ContainsKey(partConnection.UId))
                    {
                        // An en pin maps to a LineIn connection with direction Input, matching the
                        // LineIn parameter inserted at the front of the call.
                        if (string.Equals(partConnection.PinName, c_EnPin, StringComparison.InvariantCultureIgnoreCase))
                        {
                            var outTextLadParameter = m_Factory.CreateConnectionOutputData(
                                ParameterKind.LineIn, ParameterDirection.Input, partConnection.UId);

                            outConnections.Add(outTextLadParameter);
                        }
                        else if (string.Equals(partConnection.PinName, c_EnoPin, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // The eno pin becomes a LineOut connection with direction Output,
                            // matching the line-out parameter of the call.
                            var outTextLadParameter = m_Factory.CreateConnectionOutputData(
                                ParameterKind.LineOut, ParameterDirection.Output, partConnection.UId);

                            outConnections.Add(outTextLadParameter);
                        }
                        else
                        {
                            // The direction comes from the section of the first block parameter
                            // whose name matches the pin case-insensitively; First throws
                            // InvalidOperationException if no parameter matches.
                            var parameterDirection = GetDirection(m_BlockInterfaceInfos[partConnection.UId].BlockParameterInfos.First(a => string.Equals(a.Name, partConnection.PinName, StringComparison.InvariantCultureIgnoreCase)).Section);
                            var outTextLadParameter = m_Factory.CreateNameConnectionOutputData(
                                partConnection.PinName, parameterDirection, partConnection.UId);

                            outConnections.Add(outTextLadParameter);

                        }
                    }
                    else
                    {
                        // Pins on parts not converted as calls keep their pin name and comment id.
                        var outConnectionParameter = m_Factory.CreatePartConnectionOutputData(
                            partConnection.PinName, partConnection.UId, partConnection.CommentId);
                        outConnections.Add(outConnectionParameter);
                    }
                }
                else if (sourceConnection is ReferenceConnectionData)
                {
                    // Only the reference's UId is carried into the output.
                    var outConnectionParameter = m_Factory.CreateReferenceConnectionOutputData(sourceConnection.UId);
                    outConnections.Add(outConnectionParameter);
                }
                else
                {
                    throw new TextLadException("Connection not known!");
                }
            }

            return outConnections;
        }

        private bool TryUpdateWireToOperand(IWireUserBlockCallData wire)
        {
            var operand = wire.Connections.FirstOrDefault(c => c is ReferenceConnectionData);
            var part = wire.Connections.FirstOrDefault(c => c is IPartConnectionData) as IPartConnectionData;
            // The count check runs before the part checks, so any wire with a reference and other
            // than two connections throws, even if it touches no call part; for example, a
            // reference plus two pins throws.
            if (operand != null && wire.Connections.Count != 2)
            {
                throw new TextLadException("When Reference connection is present expected 2 connections only");
            }
            // Without both a reference and a part pin, the wire is kept as an ordinary wire.
            if (operand == null || part == null)
            {
                return false;
            }
            int partUId = part.UId;
            // Wires from references to parts that are not converted calls stay ordinary wires.
            if (!m_BlockInterfaceInfos.ContainsKey(partUId))
            {
                return false;
            }
            // Returning true drops the wire from the output, since its operand now lives in the
            // parameter.
            UpdateParameter(partUId, operand.UId, part.PinName);
            return true;
        }

        private void UpdateParameter(int partUId, int operandUId, string pinName)
        {
            // Throws KeyNotFoundException if the operand UId is not one of the net's references or
            // was already consumed by an earlier wire, as when one reference is wired twice.
            var referenceData = m_OperandReferences[operandUId];
            // Removal keeps this reference out of ConvertReferences.
            m_OperandReferences.Remove(operandUId);
            bool pinNameIsLineInPin = string.Equals(pinName, c_EnPin, StringComparison.InvariantCultureIgnoreCase);
            // An en pin matches the LineIn parameter, which exists only if it was inserted during
            // part conversion; any other pin matches by name, ignoring case.
            var parameter = m_TextLadCallParts[partUId].Parameters.FirstOrDefault(
                a => (pinNameIsLineInPin && a.ParameterKind == ParameterKind.LineIn) ||
                     string.Equals(a.Name, pinName, StringComparison.InvariantCultureIgnoreCase));
            if (parameter == null)
            {
                throw new TextLadException("Connection does not belong to Cref");
            }

            parameter.Operand = referenceData.TextLadOperand;
        }

        private static ParameterDirection GetDirection(Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section section)
        {
            // Input_Output counts as Input and Output1 as Output; any other section yields Undef.
            switch (section)
            {
                case Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Input:
                case Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Input_Output:
                    return ParameterDirection.Input;
                case Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Output:
                case Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Output1:
                    return ParameterDirection.Output;
                default:
                    return ParameterDirection.Undef;
            }
        }


    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.OutputModel.DataImpl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.OutputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.Converter.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.TextLadOperandName.Interface;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.Converter.Impl
{
    /// <summary>
    /// A new instance is needed for each network, because the dictionaries below are filled during
    /// Convert and never cleared.
    /// </summary>
    internal class LRefConverter : ILRefConverter
    {
        private readonly IIdentManager m_IdentManager;
        private readonly ILibraryElementCallConverterFactory m_Factory;
        /// <summary>
        /// Network id, used together with a part UId to find that instruction's usage and its
        /// template values.
        /// </summary>
        private readonly int m_NetId;
        private readonly PlcLanguages.BlockLogic.Compiler.IOperandTypeStringConverter m_OperandTypeStringConverter;
        private readonly INetLibraryElementCallData m_NetToConvert;
        private readonly ITextLadOperandNameProvider m_TextLadOperandNameProvider;
        /// <summary>
        /// Maps a reference UId to its TextLad operand text. It is filled at the start of Convert
        /// and read when an operand wire is folded into a parameter; a duplicate UId keeps the last
        /// operand.
        /// </summary>
        private readonly IDictionary<int, string> m_operandReferences = new Dictionary<int, string>();
        /// <summary>
        /// Maps an instruction part UId to its cached helper. Wire conversion throws if a part
        /// connection names a UId that is missing here.
        /// </summary>
        private readonly IDictionary<int, SourceInstructionPartDataService> m_InstructionPartDatas = new Dictionary<int, SourceInstructionPartDataService>();
        /// <summary>
        /// Maps an instruction part UId to the call part built for it, so UpdateParameter can later
        /// set operands on its parameters. Pass-through TextLad call parts are not added.
        /// </summary>
        private readonly IDictionary<int, ITextLadCallPartLibraryElementCallOutputData> m_TextLadCallParts = new Dictionary<int, ITextLadCallPartLibraryElementCallOutputData>();

        public LRefConverter(ILibraryElementCallConverterFactory factory,
            IIdentManager identManager, int netId, PlcLanguages.BlockLogic.Compiler.IOperandTypeStringConverter operandTypeStringConverter,
            INetLibraryElementCallData netToConvert,
            ITextLadOperandNameProvider textLadOperandNameProvider)
        {
            m_Factory = factory ?? throw new ArgumentNullException(nameof(factory));
            m_IdentManager = identManager ?? throw new ArgumentNullException(nameof(identManager));
            m_NetId = netId;
            m_OperandTypeStringConverter = operandTypeStringConverter ?? throw new ArgumentNullException(nameof(operandTypeStringConverter));
            m_NetToConvert = netToConvert ?? throw new ArgumentNullException(nameof(netToConvert));
            m_TextLadOperandNameProvider = textLadOperandNameProvider ?? throw new ArgumentNullException(nameof(textLadOperandNameProvider));
        }

        /// <summary>
        /// The order of steps matters: operands are indexed first, and parts are converted before
        /// wires, because ConvertWires reads all three dictionaries that the earlier steps fill.
        /// </summary>
        INetLibraryElementCallOutputData ILRefConverter.Convert()
        {
            var outputData = m_Factory.CreateNetLibraryElementCallOutputData();

            foreach (var callPart in m_NetToConvert.References)
            {
                m_operandReferences[callPart.UId] = callPart.TextLadOperand;
            }

            outputData.NetworkLabel = ConvertNetworkLabel();
            outputData.ProgrammingLanguage = m_NetToConvert.ProgrammingLanguage;
            // ToList inside ConvertParts runs every part conversion right away, so the part
            // dictionaries are complete before ConvertWires runs on the next line.
            outputData.TexLadCallParts = ConvertParts();
            outputData.Wires = ConvertWires();

            return outputData;
        }

        /// <summary>
        /// Keeps the source order of the parts. Each instruction part is registered in the
        /// dictionaries as a side effect of this step.
        /// </summary>
        private IList<ITextLadCallPartLibraryElementCallOutputData> ConvertParts()
        {
            return m_NetToConvert.Parts.Select(p =>
            {
                return ConvertPart(p);
            }).ToList();
        }

        /// <summary>
        /// The filter has a side effect: for each wire that joins one operand to one part pin,
        /// TryUpdateWireToOperand sets the parameter's operand and returns true, and that wire is
        /// left out of the output. All other wires are converted.
        /// </summary>
        private IList<IWireLibraryElementCallOutputData> ConvertWires()
        {
            return m_NetToConvert.Wires
                .Where(w => !TryUpdateWireToOperand(w))
                .Select(w => ConvertWire(w)).ToList();
        }

        /// <summary>
        /// No conversion is done here; the source label object is returned as the output type, and
        /// the cast throws if it does not implement that interface.
        /// </summary>
        private IReferenceLibraryElementCallOutputData ConvertNetworkLabel()
        {
            return (IReferenceLibraryElementCallOutputData)m_NetToConvert.NetworkLabel;
        }


        /// <summary>
        /// Copies the power-line flag and the UId, and converts the endpoints through
        /// ConvertConnections.
        /// </summary>
        private IWireLibraryElementCallOutputData ConvertWire(IWireLibraryElementCallData wire)
        {
            var wireOutputData = m_Factory.CreateWireOutputData();

            wireOutputData.IsPowerLine = wire.IsPowerLine;
            wireOutputData.Uid = wire.Uid;

            wireOutputData.Connections = ConvertConnections(wire);
            return wireOutputData;
        }

        /// <summary>
        /// The instruction-part case is tested first, so a part that implements both interfaces is
        /// converted rather than passed through. Any other part type stops the whole conversion
        /// with a TextLadException.
        /// </summary>
        private ITextLadCallPartLibraryElementCallOutputData ConvertPart(IPartLibraryElementCallBaseData part)
        {
            switch (part)
            {
                case IInstructionPartLibraryElementCallData instructionPart:
                    return ConvertToTextLadCallPart(instructionPart);

                case ITextLadCallPartLibraryElementCallData termPart:
                    return AddPart(termPart);

                default:
                    throw new Exception.TextLadException("part is neither Lref or TextLadCall");
            }
        }

        /// <summary>
        /// Passes the source part through as output by casting it; the cast throws if the object
        /// does not also implement the output interface.
        /// </summary>
        private static ITextLadCallPartLibraryElementCallOutputData AddPart(
            ITextLadCallPartLibraryElementCallData sourcePart)
        {
            return (ITextLadCallPartLibraryElementCallOutputData)sourcePart;
        }

        /// <summary>
        /// Registers the helper under the part UId before the call part is built. A duplicate UId
        /// replaces the earlier helper.
        /// </summary>
        private ITextLadCallPartLibraryElementCallOutputData ConvertToTextLadCallPart(
            IInstructionPartLibraryElementCallData instructionPart)
        {
            return ConvertToTextLadCallPart(m_InstructionPartDatas[instructionPart.UId] = new SourceInstructionPartDataService(instructionPart, this));
        }

        private ITextLadCallPartLibraryElementCallOutputData ConvertToTextLadCallPart(
            SourceInstructionPartDataService instructionPartDataService)
        {
            // The factory result is cast to the concrete class so its properties can be set. The
            // cast throws if the factory returns some other implementation.
            var callPart = (TextLadCallPartOutputData)m_Factory.CreateTextLadCallOutputData();

            callPart.UId = instructionPartDataService.UId;
            callPart.CommentId = instructionPartDataService.CommentId;
            callPart.CallPartName = AddConvertedCallPartName(instructionPartDataService);
            callPart.TemplateValues = AddConvertedCallPartTemplates(instructionPartDataService);

            var nameLineInPin = instructionPartDataService.LineInPin;
            var nameLineOutPin = instructionPartDataService.LineOutPin;

            // Every expanded parameter except the line-in and line-out pins becomes a named
            // parameter. The pins are matched by name, ignoring case, and are handled separately
            // below.
            foreach (var p in instructionPartDataService?.ExpandedLibraryParameterInfo?.Where(a =>
                        !string.Equals(a.Name, nameLineInPin, StringComparison.InvariantCultureIgnoreCase))
                    .Where(a => !string.Equals(a.Name, nameLineOutPin, StringComparison.InvariantCultureIgnoreCase)) ??
                                                    Enumerable.Empty<PlcLanguages.PLInterface.ILibraryParameterInfo>())
            {
                // The instruction name is mapped first, because the parameter rename table is
                // looked up under the new instruction name.
                var instructionName = Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataImpl.InstructionNamesMapper.GetInstructionNewName(instructionPartDataService.Instruction.Name);
                var parameterName = Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataImpl.InstructionParametersMapper.Instance
                    .GetInstructionParameters(instructionName)?.GetNewParameterName(p.Name);
                // When there is no rename table or no entry for this pin, the library parameter
                // name is kept as it is.
                if (parameterName == null)
                {
                    parameterName = p.Name;
                }

                // The operand starts empty and is filled later by UpdateParameter if an operand
                // wire reaches this pin. Negation is checked with the original pin name, not the
                // renamed one.
                callPart.Parameters.Add(m_Factory.CreateCallParameter(parameterName, GetDirection(p.Section),
                    string.Empty, instructionPartDataService.NegatedPins.Contains(p.Name)));
            }

            // Finds the wire that touches this part's line-in pin. This needs the wire list and is
            // independent of wire conversion.
            var lineInWire = GetLineInWireForPart(instructionPartDataService.UId, nameLineInPin);
            // Because && binds tighter than ||, an explicit LineIn parameter is added either when
            // a non-power-line wire on line-in carries an operand connection, or when line-in is
            // negated. It is inserted at index 0 so it comes before the named parameters.
            if (lineInWire != null && !lineInWire.IsPowerLine &&
                lineInWire.Connections.Any(c => c is not IPartConnectionData && c is not ITextLadCallPartConnectionData) ||
                instructionPartDataService.NegatedPins.Contains(nameLineInPin))
            {
                var lineInPin =
                    m_Factory.CreateCallParameter(ParameterKind.LineIn, GetDirection(Section.IN), string.Empty, instructionPartDataService.NegatedPins.Contains(nameLineInPin));
                callPart.Parameters.Insert(0, lineInPin);
            }

            // The line-out pin gets a parameter only when it is negated; an operand on line-out is
            // not given a LineOut parameter here.
            if (instructionPartDataService.NegatedPins.Contains(nameLineOutPin))
            {
                var lineOutPin =
                    m_Factory.CreateCallParameter(ParameterKind.LineOut, GetDirection(Section.OUT), string.Empty, true);
                callPart.Parameters.Add(lineOutPin);
            }

            // Stores the call part so that later operand wires can find it by UId, then returns
            // it.
            return m_TextLadCallParts[instructionPartDataService.UId] = callPart;
        }


        /// <summary>
        /// Returns the first matching wire, or null when no wire touches the line-in pin.
        /// </summary>
        private IWireLibraryElementCallData GetLineInWireForPart(int partUId, string nameLineInPin)
        {
            return m_NetToConvert.Wires.FirstOrDefault(a => a.Connections.Any(c => IsLineInConnectionOfPart(partUId, c, nameLineInPin)));
        }

        /// <summary>
        /// Matches on part UId and line-in pin name, ignoring case. Connections that are not part
        /// connections never match.
        /// </summary>
        private static bool IsLineInConnectionOfPart(int partUId, IConnectionBaseData c, string nameLineInPin)
        {
            return c is IPartConnectionData partC && partC.UId == partUId &&
                   string.Equals(partC.PinName, nameLineInPin,
                       StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Template values are built in a fixed order: template types, operations, cardinalities,
        /// instruction template values, then the ENO flag. With the feature off, every entry has an
        /// empty kind; with it on, type templates are tagged "TypeTemplate".
        /// </summary>
        private IList<ITemplateValueData> AddConvertedCallPartTemplates(
            SourceInstructionPartDataService instructionPartDataService)
        {

            var templates = new List<ITemplateValueData>();

            foreach (var tt in instructionPartDataService.TemplateTypes)
            {
                // Any auto template type stops the conversion with a TextLadException.
                if (tt.IsAuto)
                {
                    throw new Exception.TextLadException("Auto handling not available for LREF");
                }

                // With the feature off, every template type is written with its type name and an
                // empty kind, and no filtering is done.
                if (!FeaturePragmaHandlingS7Template.IsFeatureEnabled())
                {
                    var template = m_Factory.CreateTemplateValueOutputData(tt.VariableName, tt.SplSwType.Name, "");
                    templates.Add(template);
                    continue;
                }

                //#edge case to handle if user has incorrectly deleted variable that uses template type
                var typeList = GetPossibleTypes(tt.VariableName, instructionPartDataService);
                // Zero or one possible type means there is nothing to choose, so no entry is
                // written.
                if (typeList.Count == 0 || typeList.Count == 1)
                {
                    continue;
                }
                // For example, the possible types {Int, Undef} are skipped, while {Int, Real,
                // Undef} produce an entry.
                if (typeList.Count == 2 && typeList.Any(a => a.Name == "Undef"))
                {
                    continue;
                }
                var templateValueData = m_Factory.CreateTemplateValueOutputData(tt.VariableName, tt.SplSwType.Name, "TypeTemplate");
                templates.Add(templateValueData);
            }

            // The operation text is wrapped in double quotes, so an operation "x" is written as
            // "\"x\"".
            foreach (var to in instructionPartDataService.TemplateOperations)
            {
                var template = m_Factory.CreateTemplateValueOutputData(to.VariableName, "\"" + to.Operation + "\"", "");
                templates.Add(template);
            }

            // The cardinality is written as its ToString text, with an empty kind.
            foreach (var tc in instructionPartDataService.TemplateCardinalities)
            {
                var template = m_Factory.CreateTemplateValueOutputData(tc.VariableName, tc.Cardinality.ToString(), "");
                templates.Add(template);
            }

            foreach (var templValue in instructionPartDataService.InstructionTemplateValues)
            {
                // With the feature off, constant values are wrapped in quotes and all other values
                // are written raw. No entries are filtered or renamed.
                if (!FeaturePragmaHandlingS7Template.IsFeatureEnabled())
                {
                    templates.Add(m_Factory.CreateTemplateValueOutputData(templValue.Name, templValue.Type == TemplateType.Constant ? "\"" + templValue.Value + "\"" : templValue.Value, ""));
                    continue;
                }

                //#does not write value that are 'NotChosen', neither in txt nor in xml because it causes errors during re-import
                if (templValue.Value == "NotChosen")
                {
                    continue;
                }
                // The type-count filter here applies only to type templates, and unlike the
                // template-type loop above, it does not skip when there are zero possible types.
                if (templValue.Type == TemplateType.TypeTemplate)
                {
                    var typeList = GetPossibleTypes(templValue.Name, instructionPartDataService);
                    if (typeList.Count == 1)
                    {
                        continue;
                    }
                    if (typeList.Count == 2 && typeList.Any(a => a.Name == "Undef"))
                    {
                        continue;
                    }
                }

                    // Values that pass the filters are written with their raw value. Only type
                    // templates get the "TypeTemplate" kind.
                    templates.Add(m_Factory.CreateTemplateValueOutputData(
                            //#relation is in the wrong case for Templates vs Pragmas (but only in the visual COM ladder editor, not in the IEC parser)
                            templValue.Name == "relation" ? "S7_Relation" : templValue.Name,
                            templValue.Value,
                            templValue.Type == TemplateType.TypeTemplate ? "TypeTemplate" : ""
                        )
                    );
            }

            // Adds an ENO entry only when the library element allows ENO to be turned off.
            if (instructionPartDataService.EnoIsDeactivateable)
            {
                if (!FeaturePragmaHandlingS7Template.IsFeatureEnabled())
                {
                    // A null DisableENO counts as false, so the entry is "FALSE". The early return
                    // is safe because this is the last step.
                    var disableENO = instructionPartDataService.DisableENO.GetValueOrDefault();
                    templates.Add(m_Factory.CreateTemplateValueOutputData("DisableENO", disableENO.ToString().ToUpperInvariant(), ""));
                    return templates;
                }

                // With the feature on, the value is inverted: DisableENO true gives S7_GenerateENO
                // "FALSE", and false or null gives "TRUE".
                var generateEno = !instructionPartDataService.DisableENO.GetValueOrDefault();
                templates.Add(m_Factory.CreateTemplateValueOutputData("S7_GenerateENO", generateEno.ToString().ToUpperInvariant(), ""));
            }

            return templates;
        }

        /// <summary>
        /// Asks the instruction's library element services for the types allowed for a template
        /// variable, passing a fixed identifier string.
        /// </summary>
        IList<ISplSwType> GetPossibleTypes(string templateName, SourceInstructionPartDataService instructionPartDataService)
        {
            return instructionPartDataService.Instruction.LibraryElementServices.GetTemplateParameterTypes(templateName, "Siemens.Welrator.IECPL");
        }

        /// <summary>
        /// Builds the call part name from the instruction and, when there is one, its instance
        /// reference. With no reference, the flag is false, ident 0 is looked up and the display
        /// name is null.
        /// </summary>
        private string AddConvertedCallPartName(SourceInstructionPartDataService instructionPartDataService)
        {
            var reference = instructionPartDataService.InstanceReference;

            return m_TextLadOperandNameProvider.GetTextLadNameForLREF(instructionPartDataService.Instruction,
                reference != null,
                m_IdentManager.Get(reference?.IdentRefId ?? 0),
                reference?.DisplayName);
        }

        /// <summary>
        /// Converts each wire endpoint into an output connection. Connections that are neither
        /// TextLad call nor part connections (such as operands) fall outside both switch cases and
        /// produce no entry.
        /// </summary>
        private IList<ITextLadCallPartConnectionOutputData>
            ConvertConnections(IWireLibraryElementCallData sourceWire)
        {
            var targetConnections = new List<ITextLadCallPartConnectionOutputData>();

            foreach (var connection in sourceWire.Connections)
            {
                switch (connection)
                {
                    // Name-kind connections keep their name. Other kinds are written by kind
                    // alone, with their direction and UId.
                    case ITextLadCallPartConnectionData connectionData:
                        if (connectionData.Kind == ParameterKind.Name)
                        {
                            targetConnections.Add(
                                m_Factory.CreateNameConnectionOutputData(connectionData.Name, connectionData.Direction, connectionData.UId));
                        }
                        else
                        {
                            targetConnections.Add(m_Factory.CreateConnectionOutputData(connectionData.Kind, connectionData.Direction, connectionData.UId));
                        }

                        break;
                    case IPartConnectionData connData:
                    {
                        // UId 0 is checked against the open-branch gate name, ignoring case. Any
                        // other pin name on UId 0 falls through to the instruction lookup below.
                        if (connData.UId == 0)
                        {
                            if (string.Equals(GateTypeInternal.Openbranch.ToString(), connData.PinName, StringComparison.InvariantCultureIgnoreCase))
                            {
                                targetConnections.Add(m_Factory.CreateNameConnectionOutputData(connData.PinName, ParameterDirection.Undef, 0));
                                // The continue skips the rest of this case and moves to the next
                                // connection.
                                continue;
                            }
                        }
                        
                        if (connData.IsCallPartParameterConnectionData)
                        {
                            throw new Exception.TextLadException(
                                "CallPartParameterConnectionData not handled");
                        }

                        // This lookup works only because ConvertParts has already registered every
                        // instruction part. A connection to an unknown or pass-through part
                        // throws.
                        if (!m_InstructionPartDatas.TryGetValue(connData.UId,
                                out var instructionPartDataService))
                        {
                            throw new Exception.TextLadException(
                                $"There is no instruction with UId {connData.UId}.");
                        }

                        // Line-in and line-out pins are matched by the helper's pin names,
                        // ignoring case, and become kind connections with fixed directions.
                        if (string.Equals(connData.PinName, instructionPartDataService.LineInPin,
                            StringComparison.InvariantCultureIgnoreCase))
                        {
                            targetConnections.Add(
                                m_Factory.CreateConnectionOutputData(ParameterKind.LineIn,
                                    ParameterDirection.Input, connData.UId));
                        }
                        else if (string.Equals(connData.PinName, instructionPartDataService.LineOutPin,
                            StringComparison.InvariantCultureIgnoreCase))
                        {
                            targetConnections.Add(
                                m_Factory.CreateConnectionOutputData(ParameterKind.LineOut,
                                    ParameterDirection.Output, connData.UId));
                        }
                        else
                        {
                            // Any other pin must be an expanded library parameter. GetParameter
                            // matches the name exactly, so case matters here, unlike the pin
                            // checks above.
                            var parameterInfo =
                                GetParameter(instructionPartDataService, connData.PinName);
                            if (parameterInfo == null)
                            {
                                throw new Exception.TextLadException(
                                    $"LREF '{instructionPartDataService.Instruction.Display()}' does not have a Connection with name '{connData.PinName}' for path UId '{connData.UId}'.");
                            }

                            // The connection keeps the source pin name, not the renamed parameter
                            // name. Its direction comes from the parameter's section through
                            // GetDirection.
                            targetConnections.Add(
                                m_Factory.CreateNameConnectionOutputData(connData.PinName,
                                    GetDirection(parameterInfo.Section),
                                    connData.UId));
                        }

                        break;
                    }
                }
            }

            return targetConnections;
        }

        /// <summary>
        /// Returns true only when the wire was absorbed into a parameter, which tells ConvertWires
        /// to drop it.
        /// </summary>
        private bool TryUpdateWireToOperand(IWireLibraryElementCallData wire)
        {
            // Only two-ended wires qualify. A wire with three or more ends is kept and converted
            // even if it touches an operand.
            if (wire.Connections.Count != 2)
            {
                return false;
            }

            // The operand end is whichever connection is neither a part nor a TextLad call
            // connection. A wire between two parts has none, so it is kept.
            var operandConnection = wire.Connections.FirstOrDefault(c =>
                c is not IPartConnectionData && c is not ITextLadCallPartConnectionData);
            if (operandConnection == null)
            {
                return false;
            }

            // A wire from an operand to a TextLad call connection has no part end, so it is kept
            // as a wire.
            var partConnection = wire.Connections.FirstOrDefault(c => c is IPartConnectionData) as IPartConnectionData;
            if (partConnection == null)
            {
                return false;
            }

            var partUId = partConnection.UId;
            var pinName = partConnection.PinName;
            var operandUId = operandConnection.UId;

            UpdateParameter(partUId, operandUId, pinName);

            return true;
        }

        /// <summary>
        /// Must run after ConvertParts. The dictionary indexers throw KeyNotFoundException if
        /// partUId was not registered as an instruction part.
        /// </summary>
        private void UpdateParameter(int partUId, int operandUId, string pinName)
        {
            // Applies the same instruction and parameter renaming as ConvertToTextLadCallPart, so
            // the pin name matches the name the parameter was created with.
            var newLREFInstructionName = Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataImpl.InstructionNamesMapper.GetInstructionNewName(m_InstructionPartDatas[partUId].Instruction.Name);
            var newLREFParameterName = Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataImpl.InstructionParametersMapper.Instance.GetInstructionParameters(newLREFInstructionName)?.GetNewParameterName(pinName);
            if (newLREFParameterName != null)
            {
                pinName = newLREFParameterName;
            }
            var lineInPin = m_InstructionPartDatas[partUId].LineInPin;
            var pinNameIsLineInPin =
                string.Equals(lineInPin, pinName, StringComparison.InvariantCultureIgnoreCase);
            // A line-in pin matches the LineIn-kind parameter inserted at index 0. Other pins are
            // matched by name, ignoring case.
            var parameter = m_TextLadCallParts[partUId].Parameters.FirstOrDefault(a =>
                (pinNameIsLineInPin && a.ParameterKind == ParameterKind.LineIn) ||
                string.Equals(a.Name, pinName, StringComparison.InvariantCultureIgnoreCase));
            
            // Throws if the pin has no parameter, for example the line-out pin when it is not
            // negated, since no LineOut parameter exists then.
            if (parameter == null)
            {
                throw new Exception.TextLadException("Connection does not belong to an LREF");
            }

            // If the operand UId has no reference entry, operand stays null and the parameter's
            // operand is set to null.
            m_operandReferences.TryGetValue(operandUId, out var operand);

            parameter.Operand = operand;
        }

        /// <summary>
        /// Returns null when the name is not found, and also when the expanded list is null.
        /// </summary>
        private PlcLanguages.PLInterface.ILibraryParameterInfo GetParameter(
            SourceInstructionPartDataService instructionPartDataService, string pinName)
        {
            return instructionPartDataService.ExpandedLibraryParameterInfo
                ?.FirstOrDefault(p => p.Name == pinName);
        }

        /// <summary>
        /// IN and INOUT map to Input, OUT and RETURN map to Output, and every other section maps to
        /// Undef.
        /// </summary>
        private ParameterDirection GetDirection(Section section)
        {
            switch (section)
            {
                case Section.IN:
                case Section.INOUT:
                    return ParameterDirection.Input;
                case Section.OUT:
                case Section.RETURN:
                    return ParameterDirection.Output;
                default:
                    return ParameterDirection.Undef;
            }
        }

        /// <summary>
        /// Wraps one instruction part. It reads the outer converter's private ident manager, type
        /// converter and net id, and caches its lookups lazily so each one runs at most once per
        /// part.
        /// </summary>
        private class SourceInstructionPartDataService
        {
            private readonly LRefConverter m_LRefConverter;


            public SourceInstructionPartDataService(
                IInstructionPartLibraryElementCallData instructionPartLibraryElementCallData, LRefConverter lRefConverter)
            {
                InstructionPartLibraryElementCallData = instructionPartLibraryElementCallData ??
                                                        throw new ArgumentNullException(
                                                            nameof(instructionPartLibraryElementCallData));
                m_LRefConverter = lRefConverter ?? throw new ArgumentNullException(nameof(lRefConverter));
            }

            public int UId => InstructionPartLibraryElementCallData.UId;

            private int RefId => InstructionPartLibraryElementCallData.RefId;

            private IInstructionPartLibraryElementCallData InstructionPartLibraryElementCallData { get; }

            private IIdentManager IdentManager => m_LRefConverter.m_IdentManager;

            private PlcLanguages.BlockLogic.Compiler.IOperandTypeStringConverter OperandTypeStringConverter => m_LRefConverter.m_OperandTypeStringConverter;

            private int NetId => m_LRefConverter.m_NetId;

            public bool? DisableENO => InstructionPartLibraryElementCallData.DisableENO;

            /// <summary>
            /// Expansion runs on first access and the result is cached. It needs
            /// InstructionTemplateValues, so it throws if those cannot be found.
            /// </summary>
            public PlcLanguages.PLInterface.ILibraryParameterInfo[] ExpandedLibraryParameterInfo =>
                m_ExpandedLibraryParameterInfo ?? (m_ExpandedLibraryParameterInfo = GetExpandedLibraryParameterInfos());

            private IInstructionInternal m_Instruction;
            /// <summary>
            /// Resolved through the ident manager by the part's RefId and cached. A missing ident
            /// throws a TextLadException, and an ident of another type makes the cast throw.
            /// </summary>
            public IInstructionInternal Instruction
            {
                get
                {
                    return m_Instruction ?? (m_Instruction = (IInstructionInternal)IdentManager.Get(RefId)
                        ?? throw new Exception.TextLadException("Instruction cannot be found in IdentManager"));
                }
            }

            public bool EnoIsDeactivateable => Instruction.LibraryElementServices.EnoIsDeactivateable;

            public IList<TemplateValue> InstructionTemplateValues
            {
                get
                {
                    // Finds this instruction's usage at (NetId, UId) and reads its template
                    // values. If any step yields null, or the instruction is not an IInstruction,
                    // a TextLadException is thrown.
                    return m_InstructionTemplateValues ?? (m_InstructionTemplateValues
                      = (Instruction as IInstruction)?.GetInstructionUsageForLocation(NetId, UId)?.TemplateValueHandler?.GetTemplateValues()
                      ?? throw new Exception.TextLadException($"missing template values for {Instruction.Display()}'{Instruction.RefId}' and UId {UId}"));
                }
            }

            public IList<ITemplateCardinalityData> TemplateCardinalities => InstructionPartLibraryElementCallData.TemplateCardinalities;

            public IList<ITemplateOperationData> TemplateOperations => InstructionPartLibraryElementCallData.TemplateOperations;

            public IList<ITemplateTypeData> TemplateTypes => InstructionPartLibraryElementCallData.TemplateTypes;

            public int CommentId => InstructionPartLibraryElementCallData.CommentId;

            public ICallPartReferenceLibraryElementCallData InstanceReference =>
                InstructionPartLibraryElementCallData.InstanceReference;

            private PlcLanguages.PLInterface.ILibraryParameterInfo[] m_ExpandedLibraryParameterInfo = null;

            /// <summary>
            /// Returns "en" when the EN pin is displayed. Otherwise it returns the first elementary
            /// IN parameter, or null if there is none; a null name then matches no pin name. It is
            /// recomputed on each access over the cached array.
            /// </summary>
            public string LineInPin =>
                !InstructionPartLibraryElementCallData.IsEnPinDisplayed
                    ? ExpandedLibraryParameterInfo.FirstOrDefault(a =>
                        a.Section == Section.IN && a.Type.TypeClass == TypeClass.ELEMENTARY)?.Name
                    : "en";

            /// <summary>
            /// Same rule as LineInPin, using "eno" and the first elementary OUT parameter.
            /// </summary>
            public string LineOutPin =>
                !InstructionPartLibraryElementCallData.IsEnoPinDisplayed
                    ? ExpandedLibraryParameterInfo.FirstOrDefault(a =>
                        a.Section == Section.OUT && a.Type.TypeClass == TypeClass.ELEMENTARY)?.Name
                    : "eno";

            /// <summary>
            /// Sorts the template values by kind into parallel name/value arrays, then asks the
            /// instruction for its parameter list expanded with those values. A null result becomes
            /// an empty array.
            /// </summary>
            private PlcLanguages.PLInterface.ILibraryParameterInfo[] GetExpandedLibraryParameterInfos()
            {
                var templateVariableNames = new List<string>();
                var templateVariableValueOperandTypes = new List<ISplSwType>();
                var templateConstantValueNames = new List<string>();
                var templateConstantValueValues = new List<string>();
                var templateValueVariableNames = new List<string>();
                var templateValueValues = new List<int>();

                foreach (var instructionTemplateValue in InstructionTemplateValues)
                {
                    switch (instructionTemplateValue.Type)
                    {
                        case TemplateType.Value:
                            templateValueVariableNames.Add(instructionTemplateValue.Name);
                            // Non-numeric values become -1. For example, "4" gives 4 and "abc"
                            // gives -1.
                            if (!int.TryParse(instructionTemplateValue.Value, out var value)) value = -1;
                            templateValueValues.Add(value);
                            break;

                        case TemplateType.Constant:
                            templateConstantValueNames.Add(instructionTemplateValue.Name);
                            templateConstantValueValues.Add(instructionTemplateValue.Value);
                            break;

                        // Type templates are turned from their type text into a software type,
                        // paired by index with the name.
                        case TemplateType.TypeTemplate:
                            templateVariableNames.Add(instructionTemplateValue.Name);
                            templateVariableValueOperandTypes.Add(
                                OperandTypeStringConverter.GetOperandSoftwareType(instructionTemplateValue.Value));
                            break;

                        // Any other template type stops expansion with NotImplementedException.
                        default:
                            throw new NotImplementedException(
                                $"unhandled template variable type: {instructionTemplateValue.Type}");
                    }
                }

                return ((IInstruction)Instruction).GetLibraryParameterInfosAfterExpandBIISorted(templateVariableNames.ToArray(),
                    templateVariableValueOperandTypes.ToArray(),
                    templateValueVariableNames.ToArray(),
                    templateValueValues.ToArray()) ?? new PlcLanguages.PLInterface.ILibraryParameterInfo[0];
            }

            /// <summary>
            /// Negated pin names are collected once into a set that ignores case, so duplicates
            /// collapse and lookups such as "EN" and "en" match the same entry.
            /// </summary>
            public HashSet<string> NegatedPins => m_NegatedPins ?? (m_NegatedPins =
                InstructionPartLibraryElementCallData.Negations
                    .Select(a => a.PinName)
                    .ToHashSet(StringComparer.InvariantCultureIgnoreCase));

            private HashSet<string> m_NegatedPins;
            private IList<TemplateValue> m_InstructionTemplateValues;
        }
    }
}

/*
 * Checks that the data types on the two sides of each wiring or pin connection of a non-call node
 * fit together, and reports conversions that are unsupported or that need ENO. Check stores the
 * context and a fresh result list in fields that every helper uses, so it must run before any of
 * them. It prefers the analyzer's wirings for the node and walks the node's routable output,
 * inputs, outputs and in-outs only when there are none. Each path ends in CheckFromAndToDataTypes,
 * which applies the convert-gate rules, the general compatibility table or the unresolved-type
 * check.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
    internal class CheckWiringTypes : ISemanticRule
    {
        /// <summary>
        /// Reads the ENO-enabled macro set once; ConnectedToEno tests gate data types against it on
        /// every later call.
        /// </summary>
        public CheckWiringTypes(IMacroInformationService macroInformationService)
        {
            m_EnoEnabledGateTypes = macroInformationService.GetEnoEnabledMacros();

            // This list is created once and never cleared, so a network recorded here stays
            // suppressed for every later Check on the same instance.
            m_UnconnectedMoveNetworks = new List<IFNet>();
        }

        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            if (context.CurrentNode == null)
            {
                throw new ArgumentException("context.CurrentNode must not be null!");
            }

            // The fields are overwritten on each call, so entries from a previous node are not
            // carried over, and the helpers read this per-call state instead of taking parameters.
            m_Context = context;
            m_FeedbackEntries = new List<IFeedbackEntry>();

            IFNode node = m_Context.CurrentNode;

            // Call nodes produce no entries from this rule.
            if (node.IsCall)
            {
                return m_FeedbackEntries;
            }

            IList<WiringInfo> wirings = context.Analyzer.GetWirings(node);
            // When the analyzer knows wirings for the node, only those are checked; the connection
            // walk below runs only for nodes that have none.
            if (wirings.Count > 0)
            {
                CheckWiredDataTypes(wirings, node);
                return m_FeedbackEntries;
            }

            CheckNodeConnectionsWirings(node);
            return m_FeedbackEntries;
        }

        private void CheckNodeConnectionsWirings(IFNode node)
        {
            // Each of the four checks runs independently, so one node can collect entries from
            // several of them; null or empty pin lists are skipped.
            if (node.Connections.HasRoutableOutput)
            {
                CheckWiringToRoutableOutput(node);
            }

            if (node.Connections.Inputs != null && node.Connections.Inputs.Any())
            {
                CheckWiringToInputs(node);
            }

            if (node.Connections.Outputs != null && node.Connections.Outputs.Any())
            {
                CheckWiringToOutputs(node);
            }

            if (node.Connections.InOuts != null && node.Connections.InOuts.Any())
            {
                CheckWiringToInOuts(node);
            }
        }

        private void CheckWiredDataTypes(IList<WiringInfo> wirings, IFNode node)
        {
            // match data types
            foreach (WiringInfo wiring in wirings)
            {
                // This returns rather than continuing, so a Temp wiring ends the check for the
                // node and no later wiring in the list is examined.
                if (wiring.Section == Section.Temp)
                {
                    return;
                }

                // Nodes without an ident use NOT_SPECIFIED as the operand type, and
                // CheckFromAndToDataTypes then takes its no-ident path anyway.
                TypeClass operandType = TypeClass.NOT_SPECIFIED;
                if (node.HasIdent)
                {
                    operandType = node.Ident.OperandType;
                }

                CheckWiringDirectionDataTypes(wiring, node, operandType);
            }
        }

        private void CheckWiringDirectionDataTypes(WiringInfo wiring, IFNode node, TypeClass operandType)
        {
            // Direction decides the order: for INPUT and INOUT the operand type flows into the
            // wiring type, otherwise the wiring type flows into the operand type. For example, an
            // INT operand on an INPUT wiring of type BOOL is checked as INT to BOOL.
            if (wiring.Section == Section.INPUT || wiring.Section == Section.INOUT)
            {
                CheckFromAndToDataTypes(node, node.GateType, operandType, wiring.DataType);
            }
            else
            {
                CheckFromAndToDataTypes(node, node.GateType, wiring.DataType, operandType);
            }
        }

        private void CheckWiringToRoutableOutput(IFNode node)
        {
            // Uses the routable output's gate type, with this node's operand as the source and the
            // output's SrcType as the destination; a routable output that is a call is not
            // checked.
            if (node.Connections.RoutableOutput.IsCall == false)
            {
                TypeClass operandType = TypeClass.NOT_SPECIFIED;
                if (node.HasIdent)
                {
                    operandType = node.Ident.OperandType;
                }

                CheckFromAndToDataTypes(node, node.Connections.RoutableOutput.GateType, operandType, node.Connections.RoutableOutput.SrcType);
            }
        }

        private void CheckWiringToInputs(IFNode node)
        {
            foreach (IFNode input in node.Connections.Inputs)
            {
                if (input.IsCall == false)
                {
                    // convert gate check type for input pin connected to another gate
                    // our checker checks left to right, so the O side is already checked. now we have to bring it in accordance
                    // with the datatype on the I side.
                    var fromType = input.SrcType;

                    // check if the gate is a convert gate and check output type - normally you have to check the Datatype on the dest (I) side
                    // and for compare gates you have to check the I side because both connections must have the same datatype
                    // as exception ENO connections must be checked with the dest because they have no src connection
                    if (input.GateType == GateType.CONVERT || IsCompareInstruction(input) || ConnectedToEno(node, input))
                    {
                        // Worked cases: a CONVERT input feeding this node through ENO is treated
                        // as BOOL; any other CONVERT input, a compare input, or any other ENO
                        // input uses its DestType; all remaining inputs keep their SrcType.
                        if (input.GateType == GateType.CONVERT && ConnectedToEno(node, input))
                        {
                            fromType = TypeClass.BOOL;
                        }
                        else
                        {
                            fromType = input.DestType;
                        }
                    }
                    // Every non-call input is compared against this node's DestType.
                    CheckFromAndToDataTypes(node, input.GateType, fromType, node.DestType);
                }
            }
        }

        private bool IsCompareInstruction(IFNode input)
        {
            // Exactly the six CMP gate types count as compare instructions.
            return input.GateType == GateType.CMP_EQ
                || input.GateType == GateType.CMP_GE
                || input.GateType == GateType.CMP_LE
                || input.GateType == GateType.CMP_GT
                || input.GateType == GateType.CMP_LT
                || input.GateType == GateType.CMP_NE;
        }

        private bool ConnectedToEno(IFNode toCheck, IFNode input)
        {
            // True only when the input's gate data type is ENO-enabled and its routable output is
            // the node being checked.
            return m_EnoEnabledGateTypes.Contains(input.GateDataTypeData) &&
                          input.Connections.HasRoutableOutput &&
                          input.Connections.RoutableOutput.Equals(toCheck);
        }

        private void CheckWiringToOutputs(IFNode node)
        {
            foreach (IFNode output in node.Connections.Outputs)
            {
                if (output.IsCall == false)
                {
                    // Outputs and in-outs are checked the same way, from the connected node's
                    // SrcType to this node's DestType, with no convert or ENO adjustment.
                    CheckFromAndToDataTypes(node, output.GateType, output.SrcType, node.DestType);
                }
            }
        }

        private void CheckWiringToInOuts(IFNode node)
        {
            foreach (IFNode inOut in node.Connections.InOuts)
            {
                if (inOut.IsCall == false)
                {
                    CheckFromAndToDataTypes(node, inOut.GateType, inOut.SrcType, node.DestType);
                }
            }
        }

        private void CheckFromAndToDataTypes(IFNode node, GateType gateType, TypeClass fromType, TypeClass toType)
        {
            // Nodes without an ident are never type-compared; only the undefined-type check runs
            // for them.
            if (node.HasIdent == false)
            {
                //Check for unconnected pins (for ident nodes its fine, they are global or const)
                CheckNotConnectedOrUndefied(node, fromType, toType);
                return;
            }

            // The convert rules are skipped entirely when the global block interface validation
            // switch is set, which leaves only the general compatibility check.
            if (gateType == GateType.CONVERT 
                && !GlobalContext.DisableBlockInterfaceContextValidation)
            {                
                bool generateErrorMessage = false;
                TypeClass inputDataType = UNDEFINED_TYPE_CLASS;
                TypeClass outputDataType = UNDEFINED_TYPE_CLASS;

                // The first case uses the wiring's own types: an INT source must go to INT and a
                // WORD source to WORD. For example, WORD to INT raises the error with WORD and INT
                // as the reported types. Because && binds tighter than ||, each source and
                // destination pair is grouped as intended.
                if (fromType == TypeClass.INT && toType != TypeClass.INT
                    || fromType == TypeClass.WORD && toType != TypeClass.WORD)
                {
                    generateErrorMessage = true;
                    inputDataType = fromType;
                    outputDataType = toType;
                }
                else if (node.Connections.HasRoutableOutput)
                {
                    // determine input/output data types of the convert block according to how many connections has 
                    // each OUT part of the gate
                    inputDataType = DetermineInputDataTypeOfConvertGate(node);
                    outputDataType = DetermineOutputDataTypeOfConvertGate(node);

                    // The gate's types come from the routable output's connections: its second
                    // input gives the input type and its first output gives the output type, each
                    // undefined if missing or without an ident.
                    var typePair = new TypeClassPair(inputDataType, outputDataType);

                    // DINT to INT is accepted only when the routable output has ENO enabled.
                    // Without ENO, this specific error is reported and the method returns, so the
                    // general check does not run.
                    if (s_ConvertersOnlyAllowedWithEno.Contains(typePair) &&
                         !node.Connections.RoutableOutput.EnoIsEnabled)
                    {
                        var feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
                                m_Context.Section,
                                MessageClass.ERROR,
                                FeedbackMessage.ERROR_CONVERSION_ONLY_ALLOWED_WITH_ENO,
                                m_Context.CurrentFBlock,
                                FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(node), inputDataType.ToString(), outputDataType.ToString());
                        m_FeedbackEntries.Add(feedbackEntry);
                        return;
                    }
                    else
                    {
                        // Any pair outside the allowed set, including undefined types from a
                        // missing connection, is reported as unsupported; with ENO enabled, DINT
                        // to INT passes because it is also in the allowed set.
                        if (!s_AllowedConverterTypes.Contains(typePair))
                        {
                            generateErrorMessage = true;
                        }                        
                    }                    
                }

                // If neither case applied, for example a convert node without a routable output
                // and without an INT or WORD source, no convert error is produced and control
                // falls through to the general check.
                if (generateErrorMessage)
                {
                    // The gate type is reported upper-cased with the invariant culture, so the
                    // text does not depend on the current locale.
                    var feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
                            m_Context.Section,
                            MessageClass.ERROR,
                            FeedbackMessage.ERROR_CONVERSION_NOT_SUPPORTED,
                            m_Context.CurrentFBlock,
                                FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(node),
                            gateType.ToString().ToUpper(CultureInfo.InvariantCulture),
                            inputDataType.ToString(),
                            outputDataType.ToString());
                    m_FeedbackEntries.Add(feedbackEntry);
                    return;
                }
            }

            // Reached for non-convert gates and for convert gates that passed the convert rules.
            if (CheckWiringToWrongDatatype(fromType, toType))
            {
                var feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
                        m_Context.Section,
                        MessageClass.ERROR,
                        FeedbackMessage.ERROR_WIRING_WRONG_TYPE,
                        m_Context.CurrentFBlock,
                        FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(node), fromType.ToString(), toType.ToString());
                m_FeedbackEntries.Add(feedbackEntry);
            }
        }

        private TypeClass DetermineInputDataTypeOfConvertGate(IFNode node)
        {
            // Index 1 selects the second input of the routable output; a list with fewer than two
            // entries yields the undefined type.
            return GetTypeClassOfSource(node.Connections.RoutableOutput.Connections.Inputs, 1);
        }

        private TypeClass DetermineOutputDataTypeOfConvertGate(IFNode node)
        {
            return GetTypeClassOfSource(node.Connections.RoutableOutput.Connections.Outputs, 0);
        }

        private TypeClass GetTypeClassOfSource(IEnumerable<IFNode> source, int index)
        {
            // An index at or past the end, or a node without an ident, gives UNDEFINED_TYPE_CLASS;
            // for example, a single input with index 1 fails Count() > 1.
            if (source.Count() > index)
            {
                var node = source.ElementAt(index);
                if (node.HasIdent)
                {
                    return node.Ident.OperandType;
                }
            }
            return UNDEFINED_TYPE_CLASS;
        }

        /// <summary>
        /// Checks whether the wiring connects incompatible datatypes.
        /// </summary>
        /// <param name="fromType">Source node type.</param>
        /// <param name="toType">Destination node type.</param>
        private bool CheckWiringToWrongDatatype(TypeClass fromType, TypeClass toType)
        {
            if (fromType == TypeClass.INT || fromType == TypeClass.WORD)     // lets check INT and WORD sources
            {
                if (toType != TypeClass.INT && toType != TypeClass.WORD && (int)toType != 151)    // tolerated destinations
                {
                    return true;
                }
            }
            // TIME and DINT are interchangeable only with each other; for example, DINT to TIME
            // passes and DINT to INT is reported.
            if (fromType == TypeClass.TIME || fromType == TypeClass.DINT)
            {
                if (toType != TypeClass.TIME && toType != TypeClass.DINT)
                {
                    return true;
                }
            }
            // BOOL must pair with BOOL in both directions, so INT to BOOL and BOOL to DINT are
            // both reported; pairs of other types fall through to false.
            if ((fromType == TypeClass.BOOL && toType != TypeClass.BOOL) || (fromType != TypeClass.BOOL && toType == TypeClass.BOOL))
            {
                return true;
            }

            return false;
        }

        private void CheckNotConnectedOrUndefied(IFNode node, TypeClass fromType, TypeClass toType)
        {
            // Only an undefined source or destination type is reported; defined but mismatched
            // types are not flagged for nodes without an ident.
            if (fromType == UNDEFINED_TYPE_CLASS || toType == UNDEFINED_TYPE_CLASS)
            {
                // networks containing a move block get only one message
                bool fitsBug14 = false;
                // If the current network holds any MOVE gate, the whole network gets a single
                // unresolved-type entry and is recorded in m_UnconnectedMoveNetworks; networks
                // without MOVE report every affected node.
                foreach (IFNode fNode in m_Context.CurrentNetwork.FNodes)
                {
                    if (fNode.GateType == GateType.MOVE)
                    {
                        // there is at least one move block inside the network
                        fitsBug14 = true;
                        break;
                    }
                }

                if (fitsBug14)
                {
                    // apply group messages here             
                    if (m_UnconnectedMoveNetworks.Contains(m_Context.CurrentNetwork))
                    {
                        // already processed, skip here
                        return;
                    }
                    m_UnconnectedMoveNetworks.Add(m_Context.CurrentNetwork);
                }

                // The entry carries no message parameters and points the editor at the node.
                var feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
                        m_Context.Section,
                        MessageClass.ERROR,
                        FeedbackMessage.ERROR_WIRING_UNRESOLVED_TYPE_CLASS_TO,
                        m_Context.CurrentFBlock,
                        FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(node)
                    );
                m_FeedbackEntries.Add(feedbackEntry);
            }
        }

        /// <summary>
        /// Sentinel used wherever a connection's type could not be determined;
        /// CheckNotConnectedOrUndefied tests for it.
        /// </summary>
        private const TypeClass UNDEFINED_TYPE_CLASS = (TypeClass)255;

        private readonly List<IFNet> m_UnconnectedMoveNetworks;

        private ISemanticContext m_Context;
        private List<IFeedbackEntry> m_FeedbackEntries;
        private readonly HashSet<GateDataTypeData> m_EnoEnabledGateTypes;

        /// <summary>
        /// Convert pairs, as input type then output type, that the convert check accepts once the
        /// ENO rule has passed.
        /// </summary>
        private static readonly HashSet<TypeClassPair>
          s_AllowedConverterTypes = new HashSet<TypeClassPair> {
              new TypeClassPair(TypeClass.INT, TypeClass.DINT),
              new TypeClassPair(TypeClass.DATE_AND_TIME, TypeClass.DINT),
              new TypeClassPair(TypeClass.DINT, TypeClass.INT)
          };

        /// <summary>
        /// Pairs that also need ENO enabled on the routable output; this set is checked before the
        /// allowed set.
        /// </summary>
        private static readonly HashSet<TypeClassPair>
          s_ConvertersOnlyAllowedWithEno = new HashSet<TypeClassPair>
          {
              new TypeClassPair(TypeClass.DINT, TypeClass.INT)
          };
    }
}

/*
 * Copies one network's output data into the builder interface of the next stage. The order is
 * language, then the optional network label, then each part, wire and reference in collection
 * order. Every builder call returns a bool, and these are combined with non-short-circuit AND. One
 * false therefore makes the whole flush report failure, while the remaining items are still
 * written. Parts are sent by runtime type to a text-LAD call writer or an instruction writer, and
 * each wire connection is sent by type in the same way.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeImpl
{
    using DataInterface;
    using Exception;
    using global::FLD.TextLad.ReadApi;
    using global::FLD.TextLad.WriteApi;
    using LREFToTextLadCall.InputModel.ExchangeInterface;
    using OutputModel.DataInterface;
    using SharedModel.DataImpl;
    using System.Collections.Generic;
    using SMT_LADV2;

    internal class UserBlockCallConverterFlush
    {
        /// <summary>
        /// Throws TextLadException before writing anything if either argument is null. Returns true
        /// only when every builder call made for the language, label, parts, wires and references
        /// returned true.
        /// </summary>
        public bool FlushData(
            INetUserBlockCallOutputData currentNet,
            IExchangeNetLibraryElementCallConvertor nextNet)
        {
            if (currentNet == null)
            {
                throw new TextLadException("Current Net cannot be null");
            }

            if (nextNet == null)
            {
                throw new TextLadException("Next Net cannot be null");
            }

            // Starts at true so that empty part, wire or reference collections and a missing label
            // do not count as failures. For example, if AddLang returns false and everything else
            // returns true, the result is false.
            var isWritten = true;

            // SetLanguage
            isWritten &= nextNet.AddLang(currentNet.ProgrammingLanguage);

            // Network Label
            isWritten &= FlushNetworkLabel(currentNet.NetworkLabel, nextNet);

            // Parts
            foreach (var partCurrent in currentNet.Parts)
            {
                isWritten &= FlushPart(partCurrent, nextNet);
            }

            // Wires
            foreach (var wireCurrent in currentNet.Wires)
            {
                isWritten &= FlushWire(wireCurrent, nextNet);
            }

            // References
            foreach (var refCurrent in currentNet.References)
            {
                isWritten &= FlushReferences(refCurrent, nextNet);
            }

            return isWritten;
        }

        private static bool FlushNetworkLabel(
            IReferenceUserBlockCallOutputData currentNetworkLabel,
            IExchangeNetLibraryElementCallConvertor nextNet)
        {
            var isWritten = true;
            // A null label means the network has none, so nothing is added and the flush counts as
            // successful.
            if (currentNetworkLabel == null)
            {
                return true;
            }

            var networkLabelConverter = nextNet.AddNetworkLabel();
            isWritten &= networkLabelConverter.AddUid(currentNetworkLabel.UId);
            isWritten &= networkLabelConverter.AddTextLadOperand(currentNetworkLabel.TextLadOperand);
            return isWritten;
        }

        // ReSharper disable once System.MemberCanBeMadeStatic.Local
        private bool FlushPart(
            IPartUserBlockCallBaseOutputData currentPart,
            IExchangeNetLibraryElementCallConvertor nextNet)
        {
            var isWritten = true;

            // A part matching neither interface is skipped, and isWritten stays true for it, so
            // unknown part types never cause a failure.
            if (currentPart is ITextLadCallPartUserBlockCallOutputData partTextLad)
            {
                isWritten &= FlushTextLadCallPart(partTextLad, nextNet);
            }
            else if (currentPart is IInstructionCallPartUserBlockCallOutputData partAnyCall)
            {
                isWritten &= FlushInstructionCallPart(partAnyCall, nextNet);
            }

            return isWritten;
        }

        private static bool FlushTextLadCallPart(
            ITextLadCallPartUserBlockCallOutputData currentPart,
            IExchangeNetLibraryElementCallConvertor nextNet)
        {
            var partConverter = nextNet.AddTextLadCallPart();
            // When no part builder is returned, the method reports failure without writing any of
            // the part's fields or parameters.
            if (partConverter == null)
            {
                return false;
            }

            var isWritten = true;
            isWritten &= partConverter.AddCommentId(currentPart.CommentId);
            isWritten &= partConverter.AddUid(currentPart.UId);
            isWritten &= partConverter.AddCallPartName(currentPart.CallPartName);

            foreach (var parameter in currentPart.Parameters)
            {
                // Name-kind parameters are identified by their Name string through
                // AddNameParameter, and all other kinds pass the kind itself. In both cases a null
                // Negated value is treated as not negated.
                if (parameter.ParameterKind == ParameterKind.Name)
                {
                    isWritten &= partConverter.AddNameParameter(
                        parameter.Name,
                        parameter.ParameterDirection,
                        parameter.Operand,
                        parameter.Negated.GetValueOrDefault(false));
                }
                else
                {
                    isWritten &= partConverter.AddParameter(
                        parameter.ParameterKind,
                        parameter.ParameterDirection,
                        parameter.Operand,
                        parameter.Negated.GetValueOrDefault(false));
                }
            }

            // Each template value is forwarded as a key, value and type triple, in the order the
            // collection yields them.
            foreach (var templateValue in currentPart.TemplateValues)
            {
                isWritten &= partConverter.AddTemplateValue(templateValue.Key, templateValue.Value, templateValue.Type);
            }

            return isWritten;
        }

        private static bool FlushInstructionCallPart(
            IInstructionCallPartUserBlockCallOutputData currentPart,
            IExchangeNetLibraryElementCallConvertor nextNet)
        {
            // The instruction builder receives scalar fields first, then the optional instance
            // reference, then the equation, negation and template collections in this fixed order.
            var partConverter = nextNet.AddInstructionPart();

            if (partConverter == null)
            {
                return false;
            }

            var isWritten = true;
            isWritten &= partConverter.AddUid(currentPart.UId);
            // EN and ENO carry whether those pins are displayed. DisableEno is sent separately a
            // few lines below.
            isWritten &= partConverter.AddEn(currentPart.IsEnPinDisplayed);
            isWritten &= partConverter.AddEno(currentPart.IsEnoPinDisplayed);
            isWritten &= partConverter.AddInstructionRefId(currentPart.InstructionIdentRefId);
            isWritten &= partConverter.AddCommentId(currentPart.CommentId);
            isWritten &= partConverter.AddDisableENO(currentPart.DisableEno);
            isWritten &= partConverter.AddGate(currentPart.Gate);

            var instanceReference = currentPart.InstanceReference;
            // An absent instance reference adds no builder and leaves the result unaffected.
            if (instanceReference != null)
            {
                var instanceReferenceUserBlockCallExchange = partConverter.AddInstanceReference();

                isWritten &= instanceReferenceUserBlockCallExchange.AddUid(instanceReference.Uid);
                isWritten &= instanceReferenceUserBlockCallExchange.AddIdentRefId(instanceReference.RefId);
                isWritten &= instanceReferenceUserBlockCallExchange.AddDisplayName(instanceReference.DisplayName);
            }

            // Each equation is sent with its validity flag, so invalid equations are forwarded too
            // rather than filtered out here.
            foreach (var equation in currentPart.Equations)
            {
                isWritten &= partConverter.AddEquation(equation.Valid, equation.EquationOfPart);
            }

            foreach (var negation in currentPart.Negations)
            {
                // Negations are sent only by pin name, one builder call per negated connection.
                isWritten &= partConverter.AddNegationForConnection(negation.PinName);
            }

            foreach (var templateCardinality in currentPart.TemplateCardinalities)
            {
                isWritten &= partConverter.AddTemplateCardinality(templateCardinality.VariableName, templateCardinality.Cardinality);
            }

            foreach (var templateOperation in currentPart.TemplateOperations)
            {
                isWritten &= partConverter.AddTemplateOperation(templateOperation.VariableName, templateOperation.Operation);
            }

            foreach (var templateType in currentPart.TemplateTypes)
            {
                // Template types carry the variable name, its type and whether it is automatic.
                isWritten &= partConverter.AddTemplateType(templateType.VariableName, templateType.SplSwType, templateType.IsAuto);
            }

            return isWritten;
        }

        private static bool FlushReferences(
            IReferenceUserBlockCallOutputData currentReference,
            IExchangeNetLibraryElementCallConvertor nextNet)
        {
            var isWritten = true;

            var referenceConverter = nextNet.AddReference();
            // A missing reference builder fails this reference only. Later references and the rest
            // of the flush still run.
            if (referenceConverter == null)
            {
                return false;
            }

            isWritten &= referenceConverter.AddUid(currentReference.UId);
            isWritten &= referenceConverter.AddTextLadOperand(currentReference.TextLadOperand);

            return isWritten;
        }

        private static bool FlushWire(
            IWireUserBlockCallOutputData currentWire,
            IExchangeNetLibraryElementCallConvertor nextNet)
        {
            // A wire whose builder is null returns false before its UID, power-line flag or
            // connections are written.
            var wireConverter = nextNet.AddWire();
            if (wireConverter == null)
            {
                return false;
            }

            var isWritten = true;
            isWritten &= wireConverter.AddUid(currentWire.Uid);
            isWritten &= wireConverter.AddIsPowerLine(currentWire.IsPowerLine);
            foreach (var connection in currentWire.Connections)
            {
                // The type tests run from the concrete ReferenceConnectionData class to the more
                // general part-connection interface. With continue, a connection matching several
                // tests is handled only by the first. A connection matching none is skipped and
                // leaves the result unchanged.
                if (connection is ReferenceConnectionData)
                {
                    // As with the &= steps elsewhere, the builder call still runs once the flag is
                    // false. After a failed connection, later connections on this wire are
                    // still added.
                    isWritten &= wireConverter.AddConnectionToReference(connection.UId);
                    continue;
                }

                if (connection is ITextLadCallPartConnectionOutputData textLadCallPartData)
                {
                    // As with part parameters, the Name kind is written by name, and every other
                    // kind is written by its kind value and direction.
                    if(textLadCallPartData.Kind == ParameterKind.Name)
                    {
                        isWritten &= wireConverter.AddNameConnection(
                        textLadCallPartData.Name,
                        textLadCallPartData.Direction,
                        textLadCallPartData.UId);
                    }
                    else
                    {
                        isWritten &= wireConverter.AddConnection(
                        textLadCallPartData.Kind,
                        textLadCallPartData.Direction,
                        textLadCallPartData.UId);
                    }

                    continue;
                }

                if (connection is IPartConnectionOutputData partData)
                {
                    // This flag chooses whether the wire ends at a parameter of a call part or at
                    // a plain part pin. Both calls take the same pin name, part UID and comment
                    // id.
                    if (partData.IsCallPartParameterConnectionData)
                    {
                        isWritten &= wireConverter.AddConnectionToCallPartParameter(
                            partData.PinName,
                            partData.UId,
                            partData.CommentId);
                    }
                    else
                    {
                        isWritten &= wireConverter.AddConnectionToPart(
                            partData.PinName,
                            partData.UId,
                            partData.CommentId);
                    }

                    continue;
                }
            }

            return isWritten;
        }
    }
}

/*
 * Copies converter output objects into the exchange converters of the text LAD call model, one
 * Fill method per kind of element: call parts, instruction parts, callee and instance references,
 * plain references, text LAD call parts and wires. Each method writes through a chain of Add calls
 * joined with &&. Once any Add returns false, the later Add calls are skipped and the method
 * returns false, while its loops still walk their collections. Call parts and instruction parts
 * first get their shared part data from FillPartOfOutputModel, and both reuse
 * FillCallTypeReferencePartConvertorOfOutputModel for their reference targets.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeImpl
{
    using System;

    using CREFToTextLadCall.InputModel.ExchangeInterface;
    using ExchangeInterface;
    using OutputModel.DataInterface;

    /// <summary>
    /// Distributes the output data of the common converter to the text lad call converter.
    /// </summary>
    internal class PartConverterOutputDistributor : IPartConverterOutputDistributor
    {
        /// <summary>
        /// Fills the call part of exchange model.
        /// </summary>
        /// <param name="sourceCallPart">The call part of the partConverter output model to be filled.</param>
        /// <param name="targetCallPart">The targetCallPart of the textLadCall model to be filled.</param>
        /// <returns>
        /// <c>True</c> if all parameters could be added successfully. <c>False</c> otherwise.
        /// </returns>
        public bool FillCallPartOfOutputModel(ICallPartOutput sourceCallPart, IExchangeCallPartUserBlockCallConverter targetCallPart)
        {
            // The shared part data is written first; that helper also throws ArgumentNullException
            // for a null source or target before any member of sourceCallPart is read.
            bool blnResult = this.FillPartOfOutputModel(sourceCallPart, targetCallPart);
            blnResult = blnResult && targetCallPart.AddBlockInterfaceInfoIdentRefId(sourceCallPart.BlockInterfaceInfoIdentRefId);

            // Only the pin name is handed to the target; for example, if the first negation Add
            // fails, the remaining pins are still iterated but no longer added.
            foreach (IPinOutput negatedParameterConnection in sourceCallPart.NegatedParameterConnections) 
            {
                blnResult = blnResult && targetCallPart.AddNegationForParameterConnection(negatedParameterConnection.Name);
            }

            foreach (IPinOutput invisibleParameterConnection in sourceCallPart.InvisibleParameterConnections)
            {
                blnResult = blnResult && targetCallPart.AddInvisibleForParameterConnection(invisibleParameterConnection.Name);
            }

            blnResult = blnResult && targetCallPart.AddDisplayName(sourceCallPart.DisplayName);

            // AddCalleeReference sits outside the && chain, so the target always gets a callee
            // reference object, even when an earlier Add failed. In that case the reference is
            // left unfilled, and a null CalleeReferenceData is not checked.
            IExchangeCallTypeReferenceUserBlockConverter targetCalleeReference = targetCallPart.AddCalleeReference();
            blnResult = blnResult && this.FillCallTypeReferencePartConvertorOfOutputModel(sourceCallPart.CalleeReferenceData, targetCalleeReference);

            // The instance reference is optional; a target instance reference is created only when
            // the source has one.
            if (sourceCallPart.InstanceReferenceData != null)
            {
                IExchangeCallTypeReferenceUserBlockConverter targetInstanceReference = targetCallPart.AddInstanceReference();
                blnResult = blnResult && this.FillCallTypeReferencePartConvertorOfOutputModel(sourceCallPart.InstanceReferenceData, targetInstanceReference);
            }

            return blnResult;
        }

        /// <summary>
        /// Fills the referencedCallPart of exchange model.
        /// </summary>
        /// <param name="sourceCalleeReference">The partConverter output model to be filled.</param>
        /// <param name="targetCalleeReference">The callPart of the textLadCall model to be filled.</param>
        /// <returns>
        /// <c>True</c> if all parameters could be added successfully. <c>False</c> otherwise.
        /// </returns>
        public bool FillCallTypeReferencePartConvertorOfOutputModel(ICallTypeReferenceOutput sourceCalleeReference, IExchangeCallTypeReferenceUserBlockConverter targetCalleeReference)
        {
            if (sourceCalleeReference == null)
            {
                throw new ArgumentNullException(nameof(sourceCalleeReference));
            }

            if (targetCalleeReference == null)
            {
                throw new ArgumentNullException(nameof(targetCalleeReference));
            }

            // The UId is passed as it stands here, while the other Fill methods read UId.Value.
            bool blnResult = targetCalleeReference.AddUid(sourceCalleeReference.UId);
            blnResult = blnResult && targetCalleeReference.AddIdentRefId(sourceCalleeReference.RefId);
            blnResult = blnResult && targetCalleeReference.AddDisplayName(sourceCalleeReference.DisplayName);

            return blnResult;
        }


        /// <summary>
        /// Fills the referenceData of exchange model.
        /// </summary>
        /// <param name="sourceData">The sourceData of the partConverter referenceModel to be filled.</param>
        /// <param name="targetData">The targetData of textLadCall textLadCallReferenceModel to be filled.</param>
        /// <returns>
        /// <c>True</c> if all parameters could be added successfully. <c>False</c> otherwise.
        /// </returns>
        public bool FillReferenceDataOfOutputModel(IReferenceOutput sourceData, IExchangeReferenceUserBlockCallConverter targetData)
        {
            if (sourceData == null)
            {
                throw new ArgumentNullException(nameof(sourceData));
            }

            if (targetData == null)
            {
                throw new ArgumentNullException(nameof(targetData));
            }

            // Value is read with no check, so the source must have its UId set before this is
            // called.
            bool blnResult = targetData.AddUid(sourceData.UId.Value);
            blnResult = blnResult && targetData.AddTextLadOperand(sourceData.TextLadOperand);
            return blnResult; 
        }

        /// <summary>
        /// Writes the shared part data, then whether the EN and ENO pins are shown. It then adds
        /// the optional instance reference and finally the instruction ident ref id, each step
        /// skipped once an earlier one fails.
        /// </summary>
        public bool FillInstructionPartOfOutputModel(IInstructionCallPartOutput sourceInstructionPart, IExchangeInstructionPartUserBlockCallConverter targetInstructionPart)
        {
            bool blnResult = this.FillPartOfOutputModel(sourceInstructionPart, targetInstructionPart);
            blnResult = blnResult && targetInstructionPart.AddEn(sourceInstructionPart.IsEnPinDisplayed.Value);
            blnResult = blnResult && targetInstructionPart.AddEno(sourceInstructionPart.IsEnoPinDisplayed.Value);

            if (sourceInstructionPart.InstanceReferenceData != null)
            {
                IExchangeCallTypeReferenceUserBlockConverter targetInstanceReference = targetInstructionPart.AddInstanceReference();
                blnResult = blnResult && this.FillCallTypeReferencePartConvertorOfOutputModel(sourceInstructionPart.InstanceReferenceData, targetInstanceReference);
            }
            
            // This Add comes after the instance reference, so a failure while filling that
            // reference also skips the instruction ident ref id.
            blnResult = blnResult && targetInstructionPart.AddInstructionIdentRefId(sourceInstructionPart.InstructionIdentRefId.Value);
            return blnResult;
        }

        /// <summary>
        /// Writes the data common to call and instruction parts in a fixed order: UId, gate,
        /// disable-ENO flag, comment id, then template cardinalities, operations and types. After
        /// those come the optional equation and the negated connections. For example, if AddGate
        /// returns false, every later Add is skipped and the result is false.
        /// </summary>
        private bool FillPartOfOutputModel(IPartOutput sourcePart, IExchangePartUserBlockCallConverter targetPart)
        {
            if (sourcePart == null)
            {
                throw new ArgumentNullException(nameof(sourcePart));
            }

            if (targetPart == null)
            {
                throw new ArgumentNullException(nameof(targetPart));
            }

            bool blnResult = targetPart.AddUid(sourcePart.UId.Value);
            blnResult = blnResult && targetPart.AddGate(sourcePart.Gate);
            blnResult = blnResult && targetPart.AddDisableEno(sourcePart.DisableENO.Value);
            blnResult = blnResult && targetPart.AddComment(sourcePart.CommentId.Value);

            foreach (ITemplateCardinalityOutput templateCardinality in sourcePart.TemplateCardinalities)
            {
                blnResult = blnResult && targetPart.AddTemplateCardinality(templateCardinality.Name, templateCardinality.Cardinality);
            }

            foreach (ITemplateOperationOutput templateOperation in sourcePart.TemplateOperations)
            {
                blnResult = blnResult && targetPart.AddTemplateOperation(templateOperation.Name, templateOperation.Operation);
            }

            foreach (ITemplateTypeOutput templateType in sourcePart.TemplateTypes)
            {
                blnResult = blnResult && targetPart.AddTemplateType(templateType.Name, templateType.Type, templateType.IsAuto);
            }

            // The equation is optional; when present, its validity flag and text are passed
            // together in one Add.
            if (sourcePart.Equation != null)
            {
                blnResult = blnResult && targetPart.AddEquation(sourcePart.Equation.Valid, sourcePart.Equation.EquationOfPart);
            }

            foreach (IPinOutput negatedConnection in sourcePart.NegatedConnections)
            {
                blnResult = blnResult && targetPart.AddNegationForConnection(negatedConnection.Name);
            }

            return blnResult;
        }

        /// <summary>
        /// Fills the textLadCallPart of exchange model.
        /// </summary>
        /// <param name="textLadCallPart">The text lad call part exchange model element.</param>
        /// <param name="textLadCallPartConverter">The text lad call part writer from tlc model.</param>
        /// <returns><c>True</c> if all parameters could be added successfully. <c>False</c> otherwise.</returns>
        public bool FillTextLadCallPartForOutputModel(IPartToTextLadCallPart textLadCallPart, IExchangeTextLadCallPartUserBlockCallConverter textLadCallPartConverter)
        {
            // The initial true is overwritten at once by the AddUid result. This method has no
            // null checks, unlike the others.
            bool ret = true;
            ret = textLadCallPartConverter.AddUid(textLadCallPart.UId);
            ret = ret && textLadCallPartConverter.AddCallPartName(textLadCallPart.CallPartName);
            ret = ret && textLadCallPartConverter.AddCommentId(textLadCallPart.CommentId);

            foreach (var templateValue in textLadCallPart.TemplateValues)
            {
                ret = ret && textLadCallPartConverter.AddTemplateValue(templateValue.Key, templateValue.Value, templateValue.Type);
            }

            foreach (var textLadParameter in textLadCallPart.CallParameters)
            {
                // Parameters of kind Name are identified by their name through AddNameParameter;
                // all other kinds go through AddParameter with the kind itself. In both cases a
                // missing Negated value counts as false.
                if (textLadParameter.ParameterKind != ParameterKind.Name)
                {
                    ret = ret && textLadCallPartConverter.AddParameter(textLadParameter.ParameterKind, textLadParameter.ParameterDirection, textLadParameter.Operand, textLadParameter.Negated.GetValueOrDefault());
                }
                else
                {
                    ret = ret && textLadCallPartConverter.AddNameParameter(textLadParameter.Name, textLadParameter.ParameterDirection, textLadParameter.Operand, textLadParameter.Negated.GetValueOrDefault());
                }
            }

            return ret;
        }

        public bool FillWireDataOfOutputModel(IWireOutput wireOutput, IExchangeWireUserBlockCallConverter exchangeWireCRefConverter)
        {
            if (wireOutput == null)
            {
                throw new ArgumentNullException(nameof(wireOutput));
            }

            if (exchangeWireCRefConverter == null)
            {
                throw new ArgumentNullException(nameof(exchangeWireCRefConverter));
            }

            // The power-line flag is written before the UId, so a failed flag skips all
            // connections as well.
            bool blnResult = exchangeWireCRefConverter.AddIsPowerLine(wireOutput.IsPowerline.Value);
            blnResult = blnResult && exchangeWireCRefConverter.AddUid(wireOutput.UId.Value);

            foreach (IConnectionBaseOutput connection in wireOutput.Connections)
            {
                // The connection is tested against both interfaces. Because the part-connection
                // branch is checked first, an object that implements both is treated as a part
                // connection.
                IPartConnectionOutput partConnection = connection as IPartConnectionOutput;
                ITextLadCallPartConnection textLadCallPartConnection = connection as ITextLadCallPartConnection;

                if (partConnection != null)
                {
                    // Connections to call part parameters and to ordinary part pins go to
                    // different Add methods, and both pass the pin name and UId.
                    if (partConnection.IsCallPartParameterConnectionData)
                    {
                        blnResult = blnResult && exchangeWireCRefConverter.AddConnectionToCallPartParameter(partConnection.PinName, partConnection.UId, 0);
                    }
                    else
                    {
                        blnResult = blnResult && exchangeWireCRefConverter.AddConnectionToPart(partConnection.PinName, partConnection.UId, 0);
                    }
                }
                else if (textLadCallPartConnection != null)
                {
                    // A connection of kind Name uses its name and always has
                    // ParameterDirection.Undef, ignoring its own Direction. Other kinds pass both
                    // kind and direction.
                    if (textLadCallPartConnection.Kind != ParameterKind.Name)
                    {
                        blnResult = blnResult && exchangeWireCRefConverter.AddConnection(textLadCallPartConnection.Kind, textLadCallPartConnection.Direction, textLadCallPartConnection.UId);
                    }
                    else
                    {
                        blnResult = blnResult && exchangeWireCRefConverter.AddNameConnection(textLadCallPartConnection.Name, ParameterDirection.Undef, textLadCallPartConnection.UId);
                    }
                }
                else
                {
                    // A connection of any other type is treated as a reference connection, and
                    // only its UId is passed.
                    blnResult = blnResult && exchangeWireCRefConverter.AddConnectionToReference(connection.UId);
                }
            }

            return blnResult;
        }
    }
}

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.Convert.Impl
{
    using System;
    using System.Text;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.Convert.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface;

    /// <summary>
    /// Fills the exchange data of a call network with the parts, call parts, references,
    /// network labels and wires given by the input data.
    /// References are converted into TextLad operands by the given reference converter.
    /// </summary>
    internal class PartConvertorInputCreator : IPartConverterInputCreator
    {
        /// <summary>
        /// The object to be filled by this class
        /// </summary>
        private readonly IExchangePartToTextLadCallNet m_NetToConvert;

        /// <summary>
        /// Converts each reference into its TextLad operand string; used for plain references and
        /// for network labels, but not for call type references.
        /// </summary>
        private readonly IIdBasedToNameBasedReferenceConverter m_RefIdConverter;

        /// <summary>
        /// Constructor of <see cref="PartConvertorInputCreator"/>
        /// </summary>
        /// <param name="netToConvert">The datastructure that is to be filled with the data of the given part description.
        /// netToConvert must not be null.</param>
        /// <param name="refIdConverter">The converter interface to determine the reference of a given part.</param>
        public PartConvertorInputCreator(IExchangePartToTextLadCallNet netToConvert, IIdBasedToNameBasedReferenceConverter refIdConverter)
        {
            this.m_NetToConvert = netToConvert ?? throw new ArgumentNullException(nameof(netToConvert));
            this.m_RefIdConverter = refIdConverter ?? throw new ArgumentNullException(nameof(refIdConverter));
        }

        /// <summary>
        /// Fills the data of a reference with the information given by the
        /// <paramref name="source"/> object.
        /// </summary>
        /// <param name="source">The IReferenceData with the Information of the reference.</param>
        /// <returns>Returns true if the data are filled successfully otherwise false.</returns>
        public bool CreateReferenceData(IReferenceData source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // The reference entry is added to the network before it is filled, so it stays in the
            // network even when filling returns false.
            var target = this.m_NetToConvert.AddReference();

            return this.FillReferenceData(source, target);
        }

        /// <summary>
        /// Fills a part with the information given by the
        /// <paramref name="source"/> object.
        /// </summary>
        /// <param name="source">The IPartData with the Information of the part.</param>
        /// <returns>Returns true if the data are filled successfully otherwise false.</returns>
        public bool CreatePart(IPartData source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            var target = this.m_NetToConvert.AddPart();

            return this.FillPart(source, target);
        }

        /// <summary>
        /// Call type references carry no TextLad operand, only the identifiers and the display
        /// name. A missing UId or RefId is skipped, but the display name is always added.
        /// </summary>
        private bool FillCallTypeReference(IReferenceData source, IExchangePartToTextLadCallCallTypeReference target)
        {
            var result = true;

            if (source.UId.HasValue)
            {
                result = target.AddUId(source.UId.Value);
            }

            if (source.RefId.HasValue)
            {
                // The && short-circuits: once an earlier Add call has returned false, no further
                // Add call is made and false is returned.
                result = result && target.AddIdentRefId(source.RefId.Value);
            }

            result = result && target.AddDisplayName(source.DisplayName);

            return result;
        }

        /// <summary>
        /// Fills a InstructionPart with the information given by the
        /// <paramref name="source"/> object.
        /// </summary>
        /// <param name="source">The IInstructionCallPartData with the Information of the InstructionPart.</param>
        /// <returns>Returns true if the data are filled successfully otherwise false.</returns>
        public bool CreateInstructionPart(IInstructionCallPartData source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            var instructionPart = this.m_NetToConvert.AddInstructionPart();

            // FillPart runs first, so a failure there skips every later Add call on the
            // instruction part.
            var result = this.FillPart(source, instructionPart);

            // IsEnPinDisplayed, IsEnoPinDisplayed and InstructionIdentRefId are read with .Value.
            // A missing value throws InvalidOperationException unless an earlier step has already
            // returned false and short-circuited the read.
            result = result && instructionPart.AddEn(source.IsEnPinDisplayed.Value);
            result = result && instructionPart.AddEno(source.IsEnoPinDisplayed.Value);

            // The instance reference is optional; when it is absent no instance entry is added to
            // the instruction part.
            if (source.InstanceReferenceData != null)
            {
                var target = instructionPart.AddInstanceReference();
                result = result && this.FillCallTypeReference(source.InstanceReferenceData, target);
            }

            result = result && instructionPart.AddInstructionIdentRefId(source.InstructionIdentRefId.Value);

            return result;
        }

        /// <summary>
        /// Fills a CallPart with the information given by the
        /// <paramref name="source"/> object.
        /// </summary>
        /// <param name="source">The ICallPartData with the Information of the CallPart.</param>
        /// <returns>Returns true if the data are filled successfully otherwise false.</returns>
        public bool CreateCallPartReference(ICallPartData source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // The call part is added before it is filled, so it is present in the network even if
            // a later step fails.
            var callPart = this.m_NetToConvert.AddCallPart();

            var result = this.FillPart(source, callPart);

            // BlockInterfaceInfoIdentRefId must have a value when this line is reached, or .Value
            // throws.
            result = result && callPart.AddBlockInterfaceInfoIdentRefId(source.BlockInterfaceInfoIdentRefId.Value);

            // Only the name of each negated or invisible parameter connection is passed on. An
            // empty list adds nothing.
            foreach (var negationData in source.NegatedParameterConnections)
            {
                result = result && callPart.AddNegationForParameterConnection(negationData.Name);
            }

            foreach (var invisibilityData in source.InvisibleParameterConnections)
            {
                result = result && callPart.AddInvisibleForParameterConnection(invisibilityData.Name);
            }

            result = result && callPart.AddDisplayName(source.DisplayName);

            // The callee reference entry is always added, even after an earlier failure; only the
            // filling is skipped. CalleeReferenceData must not be null once filling runs.
            var target = callPart.AddCalleeReference();
            result = result && this.FillCallTypeReference(source.CalleeReferenceData, target);

            if (source.InstanceReferenceData != null)
            {
                var instanceReference = callPart.AddInstanceReference();
                result = result && this.FillCallTypeReference(source.InstanceReferenceData, instanceReference);
            }

            return result;
        }

        /// <summary>
        /// Fills a networklabel with the information given by the
        /// <paramref name="source"/> object.
        /// </summary>
        /// <param name="source">The IReferenceData with the Information of the networklabel.</param>
        /// <returns>Returns true if the data are filled successfully otherwise false.</returns>
        public bool CreateNetworkLabel(IReferenceData source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            var result = true;

            // The operand is converted before the label entry is added, so an exception from the
            // converter leaves no empty label behind.
            var textLadOperand = this.m_RefIdConverter.Convert(source);

            var target = this.m_NetToConvert.AddNetworkLabel();

            if (source.UId.HasValue)
            {
                result = target.AddUId(source.UId.Value);
            }

            result = result && target.AddTextLadOperand(textLadOperand);

            return result;
        }

        /// <summary>
        /// Fills a wire and its connections with the information given by the
        /// <paramref name="source"/> object.
        /// </summary>
        /// <param name="source">The IWireData with the Information of the wire.</param>
        /// <returns>Returns true if the data are filled successfully otherwise false.</returns>
        public bool CreateWire(IWireData source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            var target = this.m_NetToConvert.AddWire();

            // IsPowerline and UId are both required for a wire; .Value throws if either is
            // missing.
            var result = target.AddIsPowerline(source.IsPowerline.Value);
            result = result && target.AddUId(source.UId.Value);

            // Connections are passed on in the order given. Each one is sorted into exactly one of
            // three kinds: call part parameter pin, part pin, or reference.
            foreach (var gridConnection in source.Connections)
            {
                // Any connection that is not an IPartConnectionData counts as a reference
                // connection and is identified by its Uid alone.
                if (gridConnection is IPartConnectionData partConnectionData)
                {
                    if (partConnectionData.IsCallPartParameterConnectionData)
                    {
                        result = result && target.AddConnectionToCallPartParameter(partConnectionData.PinName, partConnectionData.Uid);
                    }
                    else
                    {
                        result = result && target.AddConnectionToPart(partConnectionData.PinName, partConnectionData.Uid);
                    }
                }
                else
                {
                    result = result && target.AddConnectionToReference(gridConnection.Uid);
                }
            }

            return result;
        }

        /// <summary>Sets the language of the call network.</summary>
        /// <param name="language">The language</param>
        /// <returns>Returns true if the data are filled successfully otherwise false.</returns>
        public bool SetLanguage(ProgrammingLanguage language)
        {
            return this.m_NetToConvert.AddLang(language);
        }

        /// <summary>
        /// Shared by plain parts, instruction parts and call parts. Optional UId, DisableENO,
        /// CommentId and Equation values are skipped when absent, and the gate is always added.
        /// </summary>
        private bool FillPart(IPartData source, IExchangePartToTextLadCallPart target)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            var result = true;

            if (source.UId.HasValue)
            {
                // The first Add call assigns result directly, so the chain starts from its
                // outcome. When UId is absent, the chain starts from true.
                result = target.AddUId(source.UId.Value);
            }

            result = result && target.AddGate(source.Gate);

            if (source.DisableENO.HasValue)
            {
                result = result && target.AddDisableENO(source.DisableENO.Value);
            }

            if (source.CommentId.HasValue)
            {
                result = result && target.AddCommentId(source.CommentId.Value);
            }

            foreach (var templateCardinality in source.TemplateCardinalities)
            {
                result = result && target.AddTemplateCardinality(templateCardinality.Name, templateCardinality.Cardinality);
            }

            foreach (var templateOperation in source.TemplateOperations)
            {
                result = result && target.AddTemplateOperation(templateOperation.Name, templateOperation.Operation);
            }

            foreach (var templateType in source.TemplateTypes)
            {
                result = result && target.AddTemplateType(templateType.Name, templateType.Type, templateType.IsAuto);
            }

            if (source.Equation != null)
            {
                result = result && target.AddEquation(source.Equation.Valid, source.Equation.Equation);
            }

            foreach (var negation in source.NegatedConnections)
            {
                result = result && target.AddNegationForConnection(negation.Name);
            }

            return result;
        }

        /// <summary>
        /// The TextLad operand is always produced through the reference converter; a missing UId is
        /// simply skipped.
        /// </summary>
        private bool FillReferenceData(IReferenceData source, IExchangePartToTextLadCallReference target)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            var result = true;

            if (source.UId.HasValue)
            {
                result = target.AddUId(source.UId.Value);
            }

            result = result && target.AddTextLadOperand(this.m_RefIdConverter.Convert(source));

            return result;
        }
    }
}

/*
 * Converts one network from the exchange input model into an output model, then hands that output
 * to a user-block-call converter. A caller first calls AddNet, fills the returned exchange net,
 * and then calls Done. FldNet holds the net between those two calls, and Purge clears it. Done
 * builds a fresh net output and runs Convert, which copies the language, parts, wires, labels and
 * references into it. FlushData then pushes that output into a net obtained from the block-call
 * converter, both models are purged, and the block-call converter's Done finishes the work. Every
 * step reports success as a bool, and failures are logged through the services' error logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.ExceptionService;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.Convert.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeImpl.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataImpl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeImpl
{
    internal class ExchangeFldPartConvertManager : IExchangeFldPartConvertManager
    {
        /// <summary>
        /// Null before AddNet and again after Purge, so Done can be run only once per AddNet.
        /// </summary>
        private IFldNet FldNet { get; set; }
        
        private IExchangeFldUserBlockCallConverter FldUserBlockCallConverter => Services.FldUserBlockCallConverter;
        private IPartLibAccess PartLibAccess => Services.PartLibAccess;
        private IPartConverterOutputDistributor OutputDistributor => Services.OutputDistributor;
        
        /// <summary>
        /// Supplies shared collaborators plus factories, so each Done gets its own part converter
        /// and wire converter.
        /// </summary>
        private IServices Services { get; }

        public ExchangeFldPartConvertManager(IServices services)
        {
            Services = services ?? throw new ArgumentNullException(nameof(services));
        }

        /// <summary>
        /// Keeps the factory result's Access side for reading in Done and gives its Exchange side
        /// to the caller. A second call before Done replaces FldNet without purging the earlier
        /// net.
        /// </summary>
        public IExchangePartToTextLadCallNet AddNet()
        {
            var result = Services.ElementFactory.CreateNet();
            FldNet = result.Access;
            return result.Exchange;
        }

        /// <summary>
        /// Returns true only if conversion, flushing, both purges and the block-call converter's
        /// Done all succeed.
        /// </summary>
        public bool Done()
        {
            var retVal = true;

            // Covers Done without a prior AddNet, and a repeated Done, since Purge sets FldNet to
            // null.
            if (FldNet == null)
            {
                Services.TextLadErrorLogger.FLDErrorFeedback.LogNetError(ErrorKind.NetDoesNotExist);
                return false;
            }
            var netOutput = Services.ElementFactory.CreateNetOutput();
            retVal = Convert(netOutput);
            
            // A block-call net is requested even when Convert failed, so the purge below still
            // runs.
            var userBlockCallNet = FldUserBlockCallConverter.AddNet();
            if (userBlockCallNet != null)
            {
                // Short-circuits, so the output is not flushed when conversion already failed.
                retVal = retVal && FlushData(netOutput, userBlockCallNet);
                // Uses &= rather than &&, so Purge always runs and FldNet is cleared whatever
                // happened before.
                retVal &= Purge(netOutput);
                // The block-call converter's Done runs only when every earlier step succeeded.
                retVal = retVal && FldUserBlockCallConverter.Done();
            }
            else
            {
                // A null net from the block-call converter is reported as a net error; both models
                // are still purged on this path.
                Services.TextLadErrorLogger.FLDErrorFeedback.LogNetError(ErrorKind.NetDoesNotExist);
                // The result of Convert is ignored here, because this path always returns false.
                Purge(netOutput);
                return false;
            }
            // Adds one net error whenever any stage failed, on top of any error that stage logged
            // itself.
            if (!retVal)
            {
                Services.TextLadErrorLogger.FLDErrorFeedback.LogNetError(ErrorKind.NetDoesNotExist);
            }
            return retVal;
        }

        private bool Convert(IFldNetOutput netOutput)
        {
            // ConvertParts fills this map by part UId and ConvertWires reads it to resolve pins,
            // so parts must be converted before wires.
            IDictionary<int, IPartLibPinData> partLibPinDataByPartUid = new Dictionary<int, IPartLibPinData>();
            var partToCallPartConverter = Services.CreatePartConverter();
            var wireConverter = Services.CreateWireConverter();
            // Each stage runs only if every stage before it succeeded. A missing language, for
            // example, skips all parts and wires.
            return ConvertLanguage(netOutput)
                && ConvertParts(netOutput, partLibPinDataByPartUid, partToCallPartConverter)
                && ConvertWires(netOutput, partLibPinDataByPartUid, wireConverter)
                && ConvertLabels(netOutput)
                && ConvertReferences(netOutput);
        }

        private bool FlushData(IFldNetOutput netOutput, IExchangeNetUserBlockCallConverter userBlockCallNet)
        {
            // Once the first push fails, the remaining pushes into the block-call net are skipped.
            return
                SetUserBlockCallConverterLanguage(netOutput, userBlockCallNet)
                && SetUserBlockCallConverterLabels(netOutput, userBlockCallNet)
                && SetUserBlockCallConverterParts(netOutput, userBlockCallNet)
                && SetUserBlockCallConverterWires(netOutput, userBlockCallNet)
                && SetUserBlockCallConverterReferences(netOutput, userBlockCallNet);
        }
        private bool ConvertParts(IFldNetOutput netOutput, IDictionary<int, IPartLibPinData> partLibPinDataByPartUid, IPartToCallPartConverter partToCallPartConverter)
        {
            bool retVal = true;
            foreach (var part in FldNet.Parts)
            {
                // Call parts and instruction parts are cast straight to output interfaces and
                // throw InvalidCastException if they do not implement them. Every other part goes
                // through the part library and the part converter.
                switch (part)
                {
                    case ICallPartData callPart:
                        // After retVal turns false, later parts are no longer added, but the loop
                        // still visits them.
                        retVal = retVal && netOutput.AddCallPart((ICallPartOutput)callPart);
                        break;
                    case IInstructionCallPartData instructionPart:
                        retVal = retVal && netOutput.AddInstructionPart((IInstructionCallPartOutput)instructionPart);
                        break;
                    default:
                    {
                        // The output part is created and its pin data looked up before retVal is
                        // checked, so both happen even after an earlier failure.
                        var textLadCallPart = netOutput.AddTextLadCallPart();
                        var pinData =
                            PartLibAccess.GetPinData(part.Gate, part.NegatedConnections.Cast<IPartLibPin>(), part.TemplateCardinalities.Cast<ITemplateCardinality>());
                        // UId.Value throws when the part has no UId, and Dictionary.Add throws
                        // ArgumentException when two parts share a UId.
                        partLibPinDataByPartUid.Add(part.UId.Value, pinData);
                        retVal = retVal &&
                                 partToCallPartConverter.Convert(textLadCallPart, FldNet, part, pinData);
                        break;
                    }
                }
            }
            return retVal;
        }

        private bool ConvertWires(IFldNetOutput netOutput, IDictionary<int, IPartLibPinData> partLibPinDataByPartUid, IWireConverter wireConverter)
        {
            bool retVal = true;
            foreach (var wire in FldNet.Wires)
            {
                var wireOutput = netOutput.AddWireOutput();
                // A wire output is appended for every wire, but conversion stops filling them once
                // one wire fails.
                retVal = retVal && wireConverter.Convert(wireOutput, wire, partLibPinDataByPartUid);
            }
            return retVal;
        }

        private bool ConvertReferences(IFldNetOutput netOutput)
        {
            bool retVal = true;
            foreach (var reference in FldNet.References)
            {
                retVal = retVal && netOutput.AddReference((IReferenceOutput)reference);
            }
            return retVal;
        }

        private bool ConvertLabels(IFldNetOutput netOutput)
        {
            bool retVal = true;
            foreach (var label in FldNet.Labels)
            {
                retVal = retVal && netOutput.AddNetworkLabel((IReferenceOutput)label);
            }
            return retVal;
        }

        private bool ConvertLanguage(IFldNetOutput netOutput)
        {
            // A net without a language is logged as an unexpected XML attribute, and Convert stops
            // before any part is touched.
            if (!FldNet.Language.HasValue)
            {
                Services.TextLadErrorLogger.FLDErrorFeedback.LogNetError(ErrorKind.NotExpectedXMLAttribute);
                return false;
            }
            return netOutput.AddLang(FldNet.Language.Value);
        }

        private bool SetUserBlockCallConverterLanguage(IFldNetOutput netOutput, IExchangeNetUserBlockCallConverter userBlockCallNet)
        {
            // Rechecks the language on the output side, because AddLang in Convert may not have
            // set it.
            if (!netOutput.Language.HasValue)
            {
                Services.TextLadErrorLogger.FLDErrorFeedback.LogNetError(ErrorKind.NotExpectedXMLAttribute);
                return false;
            }

            return userBlockCallNet.AddLanguage(netOutput.Language.Value);
        }

        private bool SetUserBlockCallConverterLabels(IFldNetOutput netOutput, IExchangeNetUserBlockCallConverter userBlockCallNet)
        {
            var result = true;
            foreach (var label in netOutput.Labels)
            {
                // Each label gets its own new slot in the block-call net, which the distributor
                // then fills.
                var fldUserBlockCallNet = userBlockCallNet.AddNetworkLabel();
                result = result && OutputDistributor.FillReferenceDataOfOutputModel(label, fldUserBlockCallNet);
            }
            return result;
        }

        private bool SetUserBlockCallConverterReferences(IFldNetOutput netOutput, IExchangeNetUserBlockCallConverter userBlockCallNet)
        {
            var result = true;
            foreach (var reference in netOutput.References)
            {
                var fldUserBlockCallNet = userBlockCallNet.AddReference();
                result = result && OutputDistributor.FillReferenceDataOfOutputModel(reference, fldUserBlockCallNet);
            }
            return result;
        }
        
        private bool SetUserBlockCallConverterParts(IFldNetOutput netOutput, IExchangeNetUserBlockCallConverter userBlockCallNet)
        {
            var result = true;
            foreach (var part in netOutput.Parts)
            {
                // The first matching case wins, so a part implementing several of these interfaces
                // is treated as a call part first.
                switch (part)
                {
                    case ICallPartOutput callPart:
                        var exchangeCallPart = userBlockCallNet.AddCallPart();
                        result = result && OutputDistributor.FillCallPartOfOutputModel(callPart, exchangeCallPart);
                        break;
                    case IInstructionCallPartOutput instructionPart:
                        var exchangeInstructionCallPart = userBlockCallNet.AddInstructionPart();
                        result = result && OutputDistributor.FillInstructionPartOfOutputModel(instructionPart,
                            exchangeInstructionCallPart);
                        break;
                    case IPartToTextLadCallPart textLadCallPart:
                        var exchangeTextLadCallPart = userBlockCallNet.AddTextLadCallPart();
                        result = result && OutputDistributor.FillTextLadCallPartForOutputModel(textLadCallPart,
                            exchangeTextLadCallPart);
                        break;
                    // Unlike the other loops, an unknown part type stops the push at once and
                    // returns false.
                    default:
                        Services.TextLadErrorLogger.FLDErrorFeedback.LogNetError(ErrorKind.NetDoesNotExist);
                        return false;
                }
            }
            return result;
        }

        private bool SetUserBlockCallConverterWires(IFldNetOutput netOutput, IExchangeNetUserBlockCallConverter userBlockCallNet)
        {
            var result = true;
            foreach (var wire in netOutput.Wires)
            {
                var wireNet = userBlockCallNet.AddWire();
                result = result && OutputDistributor.FillWireDataOfOutputModel(wire, wireNet);
            }
            return result;
        }
        
        private bool Purge(IFldNetOutput netOutput)
        {
            // The single & evaluates both purges even if the first returns false.
            var retVal = FldNet.Purge() & netOutput.Purge();
            FldNet = null;
            netOutput = null;
            return retVal;
        }

        public interface IServices
        {
            IExchangeFldUserBlockCallConverter FldUserBlockCallConverter { get; }
            ITextLadErrorLogger TextLadErrorLogger { get; }
            IPartLibAccess PartLibAccess { get; }
            IPartFldElementFactory ElementFactory { get; }
            IPartConverterOutputDistributor OutputDistributor { get; }
            
            IPartToCallPartConverter CreatePartConverter();
            IWireConverter CreateWireConverter();
        }
    }
    
}

/*
 * Copies one converted net's output data into a text LAD net builder: first the network label,
 * then every call part, then every wire, each through an object that the target net's builder
 * creates. Every add call returns a flag, and the flags are combined with non-short-circuit &=, so
 * a failing item does not stop the remaining items from being written. The caller gets false if
 * any single add failed. The class holds no state, so one instance can flush any number of nets.
 */
using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.LadContent.LadContentInterface.Common;
using Siemens.Welrator.Lang.FLDiagram.DOL.LadContent.LadContentInterface.OmsDataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.OutputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeImpl
{
    /// <summary>
    /// Data converter
    /// </summary>
    internal class LibraryElementCallConverterFlush
    {
        #region Flush operations

        /// <summary>
        /// Flush all data to text lad output
        /// </summary>
        /// <param name="currentNet"></param>
        /// <param name="nextNet"></param>
        /// <returns></returns>
        public bool FlushData(INetLibraryElementCallOutputData currentNet,
                              IExchangeNetTextLadBuilder nextNet)
        {
            // Starts true so a net with no label, parts or wires reports success; for example,
            // item flags true, false, true combine to false.
            var result = true;

            // The label goes to the builder before any part or wire. A null label is skipped
            // inside FlushNetworkLabel and counts as success.
            result &= FlushNetworkLabel(currentNet.NetworkLabel,
                                        nextNet);

            foreach (var part in currentNet.TexLadCallParts)
            {
                // Uses &= rather than && so every later part is still written after an earlier one
                // failed.
                result &= FlushTextLadCallPart(part,
                                               nextNet);
            }

            // Wires are written only after all parts of the net have been added to the builder.
            foreach (var wire in currentNet.Wires)
            {
                result &= FlushWire(wire,
                                    nextNet);
            }

            return result;
        }

        /// <summary>
        /// Flushes the network label data to the next net.
        /// </summary>
        /// <param name="currentNetworkLabel">The current network label.</param>
        /// <param name="nextNet">The next net.</param>
        private static bool FlushNetworkLabel(IReferenceLibraryElementCallOutputData currentNetworkLabel,
                                              IExchangeNetTextLadBuilder nextNet)
        {
            var result = true;
            // A net without a label is not an error: nothing is added to the builder and true is
            // returned.
            if (currentNetworkLabel == null)
                return true;

            // The builder creates a new label entry in the target net, and its uid and operand are
            // then filled in.
            var exchangeNetLabel = nextNet.AddNetworkLabel();

            result &= exchangeNetLabel.AddUid(currentNetworkLabel.UId);
            result &= exchangeNetLabel.AddTextLadOperand(currentNetworkLabel.TextLadOperand);
            return result;
        }

        /// <summary>
        /// Flushes the output data for the call part to the next net.
        /// </summary>
        /// <param name="currentPart">The current part.</param>
        /// <param name="nextNet">The next net.</param>
        private static bool FlushTextLadCallPart(ITextLadCallPartLibraryElementCallOutputData currentPart,
                                                 IExchangeNetTextLadBuilder nextNet)
        {
            var exchangePart = nextNet.AddCallPart();

            // Without a part object from the builder, the part's data has nowhere to go, so false
            // is returned at once and none of its fields, parameters or templates are copied.
            if (exchangePart == null)
                return false;

            var result = true;
            result &= exchangePart.AddUid(currentPart.UId);
            result &= exchangePart.AddCommentId(currentPart.CommentId);
            result &= exchangePart.AddCallPartName(currentPart.CallPartName);

            foreach (var parameter in currentPart.Parameters)
            {
                // A null Negated value is passed on as false, that is, as not negated.
                result &= exchangePart.AddParameter(parameter.ParameterKind,
                                                    parameter.ParameterDirection,
                                                    parameter.Operand,
                                                    parameter.Negated ?? false,
                                                    parameter.Name);
            }

            // Template values are added after all parameters, each with its key, value and type
            // unchanged.
            foreach (var templateValue in currentPart.TemplateValues)
            {
                result &= exchangePart.AddTemplate(templateValue.Key,
                                                   templateValue.Value,
                                                   templateValue.Type);
            }

            return result;
        }

        /// <summary>
        /// Flushes the outputdata of a wire to the next net.
        /// </summary>
        /// <param name="currentWire">The current wire.</param>
        /// <param name="nextNet">The next net.</param>
        private static bool FlushWire(IWireLibraryElementCallOutputData currentWire,
                                      IExchangeNetTextLadBuilder nextNet)
        {
            var exchangeWire = nextNet.AddWire();

            // As with parts, a missing wire object from the builder ends this wire with false
            // before any of its data is copied.
            if (exchangeWire == null)
                return false;

            var result = true;
            result &= exchangeWire.AddUid(currentWire.Uid);
            // The source's IsPowerLine value is handed to the builder's AddIsPowerRail.
            result &= exchangeWire.AddIsPowerRail(currentWire.IsPowerLine);

            foreach (var connection in currentWire.Connections)
            {
                // Only connections of kind Name pass their name. Every other kind passes null for
                // the name, so the builder gets just the kind and the uid.
                if (connection.Kind == ParameterKind.Name)
                    result &= exchangeWire.AddParameter(connection.Kind,
                                                        connection.UId,
                                                        connection.Name);
                else
                    result &= exchangeWire.AddParameter(connection.Kind,
                                                        connection.UId,
                                                        null);
            }

            return result;
        }
        #endregion
    }
}

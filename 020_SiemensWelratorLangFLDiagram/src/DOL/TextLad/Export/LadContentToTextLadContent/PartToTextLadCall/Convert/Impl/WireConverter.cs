/*
 * Turns one input wire into a wire output record. It writes the powerline flag and UId first, then
 * one entry for each connection, in connection order. Each part connection is classed as a
 * call-part parameter, a line-in or line-out pin, a named pin of a part that has pin data, or a
 * pin of a part without pin data. Any other connection is recorded as a reference by its UId.
 * After the first failed Add no later Add runs, but the loop still checks every pin and can still
 * throw.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Exception;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.Convert.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.Convert.Impl
{
    internal class WireConverter : IWireConverter
    {
        /// <summary>
        /// partLibPinDataByPartUid is keyed by part UId and decides whether a part connection is
        /// resolved through pin data. All three arguments are required.
        /// </summary>
        public bool Convert(IWireOutput wireOutput, IWireData wireInput, System.Collections.Generic.IDictionary<int, IPartLibPinData> partLibPinDataByPartUid)
        {
            if (wireOutput == null)
            {
                throw new ArgumentNullException(nameof(wireOutput));
            }

            if (wireInput == null)
            {
                throw new ArgumentNullException(nameof(wireInput));
            }

            if (partLibPinDataByPartUid == null)
            {
                throw new ArgumentNullException(nameof(partLibPinDataByPartUid));
            }

            // IsPowerline and UId must have values, since .Value on a null nullable throws
            // InvalidOperationException.
            bool successfulConvert = wireOutput.AddIsPowerline(wireInput.IsPowerline!.Value);
            successfulConvert = successfulConvert && wireOutput.AddUid(wireInput.UId!.Value);

            foreach (IConnectionBaseData connection in wireInput.Connections)
            {
                IPartConnectionData? partConnection = connection as IPartConnectionData;
                if (partConnection != null)
                {
                    // Call-part parameter connections are handled first and are recorded by pin
                    // name with index 0, even when the part has pin data.
                    if (partConnection.IsCallPartParameterConnectionData)
                    {
                        successfulConvert = successfulConvert && wireOutput.AddConnectionToCallPartParameter(partConnection.PinName, partConnection.UId, 0);
                    }
                    else if (partLibPinDataByPartUid.TryGetValue(connection.UId, out IPartLibPinData partLibPinData))
                    {
                        // Pin names are compared without regard to letter case. Line-in is tested
                        // first, so a pin whose name equals both LineInPin and LineOutPin is
                        // recorded as LineIn.
                        if (partConnection.PinName.Equals(partLibPinData.LineInPin, StringComparison.InvariantCultureIgnoreCase))
                        {
                            successfulConvert = successfulConvert && wireOutput.AddConnection(ParameterKind.LineIn, ParameterDirection.Input, partConnection.UId);
                        }
                        else if (partConnection.PinName.Equals(partLibPinData.LineOutPin, StringComparison.InvariantCultureIgnoreCase))
                        {
                            successfulConvert = successfulConvert && wireOutput.AddConnection(ParameterKind.LineOut, ParameterDirection.Output, partConnection.UId);
                        }
                        else
                        {
                            // Any other pin must be one of the part's expanded named pins, which
                            // supply the parameter direction.
                            IPartLibPinInstance partlibPinInstance = partLibPinData.ExpandedNamedPins.FirstOrDefault(a => string.Equals(partConnection.PinName, a.Name, StringComparison.InvariantCultureIgnoreCase));

                            if (partlibPinInstance == null)
                            {
                                // A pin name the part's pin data does not know stops the
                                // conversion, with the pin name, part name and UId in the message.
                                throw new TextLadException($"Parameter \'{ partConnection.PinName }\' does not belong to part '{partLibPinData.Name}' (UId: {connection.UId}).");
                            }

                            successfulConvert = successfulConvert && wireOutput.AddNameConnection(partConnection.PinName, partlibPinInstance.Direction, partConnection.UId);
                        }
                    }
                    else
                    {
                        // A part with no pin data in the dictionary is recorded only by pin name
                        // and UId, with index 0 and no kind or direction.
                        successfulConvert = successfulConvert && wireOutput.AddConnectionToPart(partConnection.PinName, partConnection.UId, 0);
                    }
                }
                else
                {
                    // A non-part connection is recorded only by its UId, without a pin name.
                    successfulConvert = successfulConvert && wireOutput.AddConnectionToReference(connection.UId);
                }
            }

            return successfulConvert;
        }
    }
}

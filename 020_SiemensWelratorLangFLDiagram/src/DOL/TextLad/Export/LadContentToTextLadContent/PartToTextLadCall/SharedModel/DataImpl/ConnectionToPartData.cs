/*
 * Holds a connection that ends at a named pin of another part: the part's UId goes to the base
 * constructor, and the pin name and a call-parameter flag are kept here. The constructor sets
 * these values once, and they are read unchanged through both the input and the output interface.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.SharedModel.DataImpl
{
    internal class ConnectionToPartData : ConnectionBaseData, IPartConnectionData, IPartConnectionOutput
    {
        public ConnectionToPartData(int partUId, String pinName, bool isCallPartParameterConnectionData)
            : base(partUId)
        {
            // The base constructor has already run with partUId, but a null, empty or blank pin
            // name stops construction here, so any finished instance has a non-blank PinName.
            if (String.IsNullOrWhiteSpace(pinName))
            {
                throw new ArgumentException("pinName is null, empty or consists only of white-space.");
            }

            IsCallPartParameterConnectionData = isCallPartParameterConnectionData;
            PinName = pinName;
        }

        public String PinName { get; }

        public bool IsCallPartParameterConnectionData { get; }
    }
}

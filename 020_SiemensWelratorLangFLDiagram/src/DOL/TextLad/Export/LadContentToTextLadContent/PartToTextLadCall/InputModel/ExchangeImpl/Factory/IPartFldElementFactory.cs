/*
 * Creates the exchange/access pairs this conversion reads from, for a net, a wire, a reference, a
 * part, a call part and an instruction call part. Each pair joins an IExchangePartToTextLadCall
 * interface with a data view such as IFldNet or IWireData.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataImpl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeImpl.Factory
{
    internal interface IPartFldElementFactory
    {
        IPartFldElement<IExchangePartToTextLadCallNet, IFldNet> CreateNet();

        IPartFldElement<IExchangePartToTextLadCallWire, IWireData> CreateWire();

        IPartFldElement<IExchangePartToTextLadCallReference, IReferenceData> CreateReference();

        IPartFldElement<IExchangePartToTextLadCallPart, IPartData> CreatePart();

        IPartFldElement<IExchangePartToTextLadCallCallPart, ICallPartData> CreateCallPart();

        IPartFldElement<IExchangePartToTextLadCallInstructionPart, IInstructionCallPartData> CreateInstructionCallPart();

        /// <summary>
        /// The last three methods create output objects without exchange pairs: the net output, a
        /// TextLad call part and a wire output. The call part and the wire output have the types of
        /// the first arguments of IPartToCallPartConverter.Convert and IWireConverter.Convert.
        /// </summary>
        IFldNetOutput CreateNetOutput();

        IPartToTextLadCallPart CreateTextLadCallPart();

        IWireOutput CreateWireOutput();
    }
}

/*
 * Creates the exchange/access pairs for a net, a reference, a wire, an instruction call part, a
 * call part and a plain part. Each exchange side is one of the serialization Current interfaces,
 * and each access side is one of this model's data interfaces, for example IFldNetData for the
 * net.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.ExchangeImpl.Factory
{
    internal interface IFldElementFactory
    {
        IFldElement<IExchangeNetCurrent, IFldNetData> CreateNet();

        IFldElement<IExchangeReferenceCurrent, IReferenceData> CreateReference();

        IFldElement<IExchangeWireCurrent, IWireData> CreateWire();

        IFldElement<IExchangeInstructionPartCurrent, IInstructionCallPartData> CreateInstructionCallPart();

        IFldElement<IExchangeCallPartCurrent, ICallPartData> CreateCallPart();

        IFldElement<IExchangePartCurrent, IPartData> CreatePart();
    }
}

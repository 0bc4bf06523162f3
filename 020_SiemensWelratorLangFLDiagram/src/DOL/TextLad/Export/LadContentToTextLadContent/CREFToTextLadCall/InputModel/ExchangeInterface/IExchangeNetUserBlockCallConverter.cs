/*
 * Write side of one net: it sets the language, and each other Add method returns a converter for
 * one network label, reference, wire or part of one of three kinds, mirroring the lists of
 * INetUserBlockCallData.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface
{
    internal interface IExchangeNetUserBlockCallConverter
    {
        bool AddLanguage(ProgrammingLanguage programmingLanguage);

        IExchangeReferenceUserBlockCallConverter AddNetworkLabel();

        IExchangeTextLadCallPartUserBlockCallConverter AddTextLadCallPart();

        IExchangeReferenceUserBlockCallConverter AddReference();

        IExchangeWireUserBlockCallConverter AddWire();

        IExchangeCallPartUserBlockCallConverter AddCallPart();

        IExchangeInstructionPartUserBlockCallConverter AddInstructionPart();
    }
}

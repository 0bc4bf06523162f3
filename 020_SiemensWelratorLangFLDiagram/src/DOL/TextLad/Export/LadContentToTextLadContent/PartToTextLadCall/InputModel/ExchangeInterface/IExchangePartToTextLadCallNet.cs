/*
 * Builder for one network that records its programming language and hands out sub-builders. The
 * network label reuses the reference contract, while generic, call and instruction parts,
 * references and wires each get their own.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface
{
    internal interface IExchangePartToTextLadCallNet
    {
        bool AddLang(ProgrammingLanguage language);

        IExchangePartToTextLadCallReference AddNetworkLabel();

        IExchangePartToTextLadCallPart AddPart();

        IExchangePartToTextLadCallCallPart AddCallPart();

        IExchangePartToTextLadCallInstructionPart AddInstructionPart();

        IExchangePartToTextLadCallReference AddReference();

        IExchangePartToTextLadCallWire AddWire();
    }
}

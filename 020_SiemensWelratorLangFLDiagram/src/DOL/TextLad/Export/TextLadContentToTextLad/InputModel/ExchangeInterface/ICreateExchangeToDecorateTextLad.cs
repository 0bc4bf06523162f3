/*
 * One-method contract: Create takes no arguments and returns a bool, so its inputs must come from
 * the implementing object.
 */
using Siemens.Automation.Utilities.DOLExternal.Collections;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeInterface.ExchangeImpl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeInterface
{
    internal interface ICreateExchangeToDecorateTextLad
    {
        bool Create();
    }
}

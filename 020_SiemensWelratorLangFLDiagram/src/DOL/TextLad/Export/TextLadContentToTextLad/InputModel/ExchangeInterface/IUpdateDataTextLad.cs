/*
 * One-method contract: Update takes no arguments and returns a bool.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeInterface
{
    internal interface IUpdateDataTextLad
    {
        bool Update();
    }
}

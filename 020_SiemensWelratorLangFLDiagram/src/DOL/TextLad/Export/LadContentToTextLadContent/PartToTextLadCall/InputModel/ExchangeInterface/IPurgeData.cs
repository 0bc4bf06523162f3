/*
 * Single-method contract implemented by IFldNet, IFldNetOutput, IReferenceOutput and IWireOutput;
 * Purge returns a bool.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.InputModel.ExchangeInterface
{
    internal interface IPurgeData
    {
        bool Purge();
    }
}

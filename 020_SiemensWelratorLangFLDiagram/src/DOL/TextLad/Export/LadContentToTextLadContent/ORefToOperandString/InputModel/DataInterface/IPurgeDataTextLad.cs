/*
 * Inherited by the net, part, reference and wire data interfaces of this model.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataInterface
{
    internal interface IPurgeDataTextLad
    {
        bool Purge();
    }
}

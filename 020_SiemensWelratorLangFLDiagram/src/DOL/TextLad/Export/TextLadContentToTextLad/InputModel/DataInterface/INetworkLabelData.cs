/*
 * Network label input data: its uid and name.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataInterface
{
    internal interface INetworkLabelData
    {
        int Uid { get; }

        string Name { get; }
    }
}

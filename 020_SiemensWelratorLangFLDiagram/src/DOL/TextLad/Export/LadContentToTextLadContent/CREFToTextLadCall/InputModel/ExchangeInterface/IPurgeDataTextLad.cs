/*
 * A single Purge operation reporting a boolean, shared by the collected data interfaces.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeInterface
{
    internal interface IPurgeDataTextLad
    {
        bool Purge();
    }
}

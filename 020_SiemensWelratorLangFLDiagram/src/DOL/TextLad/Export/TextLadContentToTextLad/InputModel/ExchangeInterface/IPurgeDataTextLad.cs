/*
 * TextLad-side counterpart of IPurgeData: Purge takes no arguments and returns a bool.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeInterface
{
    internal interface IPurgeDataTextLad
    {
        bool Purge();
    }
}

/*
 * Produces a sequence of expanded pin instances, the same element type that IPartLibPinData
 * exposes as ExpandedNamedPins.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartLibData.InternalInterface
{
    internal interface INamedPinExpandService
    {
        IEnumerable<IPartLibPinInstance> ExpandPins();
    }
}

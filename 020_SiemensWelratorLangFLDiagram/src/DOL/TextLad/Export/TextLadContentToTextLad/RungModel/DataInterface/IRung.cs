/*
 * A single rung as an ordered list of rung elements. Contains checks whether a uid is present and
 * looks for Call elements unless another RungElementType is passed.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.Converter;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataInterface;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.DataInterface
{
    internal interface IRung
    {
        IList<IRungElement> Elements { get; }

        bool Contains(int partUid, RungElementType rungElementType = RungElementType.Call);

        void Add(IRungElement rungElement);
    }
}

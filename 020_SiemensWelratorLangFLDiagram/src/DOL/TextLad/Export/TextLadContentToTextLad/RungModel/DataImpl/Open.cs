/*
 * A RungElementType.Open rung element whose id is always 0, so instances cannot be told apart by
 * Id.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.DataImpl
{
    internal class Open : RungElement, IOpen
    {
        public Open()
            : base(RungElementType.Open, 0)
        {
        }
    }
}

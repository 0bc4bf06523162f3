/*
 * A rung element tagged RungElementType.Call, carrying the caller-supplied id that Rung.Contains
 * matches against.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.DataImpl
{
    internal class Call : RungElement, ICall
    {
        public Call(int id)
            : base(RungElementType.Call, id)
        {
        }
    }
}

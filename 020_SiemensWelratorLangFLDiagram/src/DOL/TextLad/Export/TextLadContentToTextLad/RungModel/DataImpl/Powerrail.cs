/*
 * A RungElementType.Powerrail rung element with a caller-supplied id, which Rung.Contains can find
 * by type and id.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.DataImpl
{
    internal class Powerrail : RungElement, IPowerrail
    {
        public Powerrail(int id)
            : base(RungElementType.Powerrail, id)
        {
        }
    }
}

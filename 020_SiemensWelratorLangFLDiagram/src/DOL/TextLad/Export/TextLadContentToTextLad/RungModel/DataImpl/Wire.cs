/*
 * Rung element of kind Wire whose id is the wire number given to the constructor.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.DataImpl
{
    internal class Wire : RungElement, IWire
    {
        public Wire(int id) : base(RungElementType.Wire, id)
        {
        }
    }
}

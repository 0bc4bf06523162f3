/*
 * Abstract base for rung elements, holding an element type and an id that are set once in the
 * constructor and never change afterwards; each shown subclass passes its own type constant.
 */
using System.Diagnostics;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.DataImpl
{
    [DebuggerDisplay("RungElement: Id = {Id}, RungElementType = {RungElementType}")]
    internal abstract class RungElement : IRungElement
    {
        public RungElement(RungElementType rungElementType, int id)
        {
            RungElementType = rungElementType;
            Id = id;
        }

        public RungElementType RungElementType { get; }

        public int Id { get; }
    }
}

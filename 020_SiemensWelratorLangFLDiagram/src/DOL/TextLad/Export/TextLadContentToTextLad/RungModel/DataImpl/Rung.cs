/*
 * An ordered list of rung elements that callers fill with Add and read by enumeration or through
 * Elements; Add appends without checking for duplicates.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.DataImpl
{
    [DebuggerDisplay("Rung: Elements = {Elements.Count}")]
    internal class Rung : IRung, IEnumerable<IRungElement>
    {
        public IList<IRungElement> Elements { get; } = new List<IRungElement>();

        /// <summary>
        /// Linear scan that must match both type and id; without the type argument only Call
        /// elements count, so a Powerrail with id 3 gives false for Contains(3).
        /// </summary>
        public bool Contains(int uid, RungElementType rungElementType = RungElementType.Call)
        {
            return Elements.Any(e => e.RungElementType == rungElementType && e.Id == uid);
        }

        public void Add(IRungElement rungElement)
        {
            Elements.Add(rungElement);
        }

        public IEnumerator<IRungElement> GetEnumerator()
        {
            return Elements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

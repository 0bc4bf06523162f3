/*
 * Extension check that says whether a net holds anything worth writing to XML. A net counts as
 * empty only when its access helper reports empty, both RefId and UId are zero, and it has no
 * labels and no wires.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization
{
    internal static class CheckForEmptyFldNet
    {
        public static bool IsNetEmptyForXML(this IFLDNet net)
        {
            if (net == null)
                throw new ArgumentNullException("net");

            bool emptyNet = true;
            // The checks stop at the first one that finds content.
            if (!net.AccessHelper.IsEmpty())
            {
                emptyNet = false;
            }
            else if (net.RefId != 0)
            {
                emptyNet = false;
            }
            else if (net.UId != 0)
            {
                emptyNet = false;
            }
            else if (net.Labels.Count > 0)
            {
                emptyNet = false;
            }
            else if (net.Wires.Count > 0)
            {
                emptyNet = false;
            }
            return emptyNet;
        }
    }
}

/*
 * A binary gate that differs from BinaryGate only in building its part attributes from the generic
 * template for the net; TimeMathGate derives from it with no further changes.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
    internal class UnextensibleBinaryMathGate: BinaryGate
    {
        /// <summary>
        /// init UnextensibleBinaryMathGate with an IFLDFamily and a GateType
        /// </summary>
        /// <param name="family"></param>
        /// <param name="type"></param>
        public UnextensibleBinaryMathGate(IFLDFamily family,
                     GateTypeInternal type): base(family,type)
        {
        }

        /// <summary>
        /// partUID is ignored, so the attributes depend only on the net.
        /// </summary>
        public override IFLDPartAttributes NewPartAttributes(IFLDNet net, int partUID)
        {
            return GetNewGenericTemplatedPartAttributes(net);
        }
    }
}

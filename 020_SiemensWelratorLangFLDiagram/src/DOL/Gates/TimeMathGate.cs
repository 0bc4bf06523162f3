using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
    /// <summary>
    /// Adds no behaviour to UnextensibleBinaryMathGate. It exists only as a separate gate type for
    /// time arithmetic.
    /// </summary>
    internal class TimeMathGate : UnextensibleBinaryMathGate
    {
        /// <summary>
        /// init TimeMathGate with an IFLDFamily and a GateType
        /// </summary>
        /// <param name="family"></param>
        /// <param name="type"></param>
        public TimeMathGate(IFLDFamily family,
                            GateTypeInternal type) : base(family, type) { }
    }
}
